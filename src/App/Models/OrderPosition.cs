using System;

namespace Plugin.App.Models
{
    public class OrderPosition
    {
        public int Amount { get; set; }

        public string Name { get; set; }

        public Guid Id { get; set; }

        public decimal Sum { get; set; }

        /// <summary>
        /// The line that the popup's positions list shows.
        /// </summary>
        public override string ToString()
        {
            return $"{Name} x{Amount} = {Sum:N2}";
        }
    }
}
