/*
 * Event arguments that pair a data kind with one message; both are set once at construction and
 * are never null afterwards.
 */
using System;

namespace Smev.Server
{
    class ExchangeEventArgs : EventArgs
    {
        public readonly DataKindInfo DataKindInfo;        
        public readonly ISingleMessage SingleMessage;

        public ExchangeEventArgs(DataKindInfo dataKindInfo, ISingleMessage singleMessage) : base()
        {
            // A null for either argument throws ArgumentNullException, so no instance exists with
            // a missing value.
            this.DataKindInfo = dataKindInfo ?? throw new ArgumentNullException(nameof(dataKindInfo));            
            this.SingleMessage = singleMessage ?? throw new ArgumentNullException(nameof(singleMessage));
        }
    }
}
