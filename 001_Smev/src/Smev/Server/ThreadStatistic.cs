/*
 * Data contract entry that pairs a Guid key with an info string.
 */
using System;
using System.Runtime.Serialization;

namespace Smev.Server
{
    [DataContract]
    public class ThreadStatistic
    {
        [DataMember]
        public Guid Key;

        [DataMember]
        public string Info;
    }
}
