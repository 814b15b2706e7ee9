using System;
using System.Collections.Generic;

namespace Plugin.App.Models
{
    /// <summary>
    /// A closed order as it waits in the send queue and goes to the school server.
    /// </summary>
    public class SendOrdersQueueData
    {
        public Guid OrderId { get; set; }

        public Guid MachineId { get; set; }

        public string CardNumber { get; set; }

        public List<OrderPosition> Positions { get; set; }

        public decimal OrderSum { get; set; }

        /// <summary>
        /// The part of the order paid with the pupil's balance (pay type Consts.IikoPayTypeKey).
        /// </summary>
        public decimal IikoPaySum { get; set; }

        public DateTime CreatedAt { get; set; }
    }
}
