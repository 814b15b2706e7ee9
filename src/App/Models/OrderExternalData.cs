namespace Plugin.App.Models
{
    /// <summary>
    /// The marker kept in the order's external data under the key "OrderExternalData".
    /// </summary>
    public class OrderExternalData
    {
        public string PreviousCardNumber { get; set; }
    }
}
