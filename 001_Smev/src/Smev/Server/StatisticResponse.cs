/*
 * Data contract result that holds a success flag, statistics for each thread and optional error
 * text.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Smev.Server
{
    [DataContract]
    public class StatisticResponse
    {
        [DataMember]
        public bool Success;

        [DataMember]
        public List<ThreadStatistic> Threads;

        [DataMember]
        public string? ErrorText;
    }
}
