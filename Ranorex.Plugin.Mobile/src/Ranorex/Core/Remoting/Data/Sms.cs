namespace Ranorex.Core.Remoting.Data
{
    /// <summary>
    /// Describes a text message on the device, as the device sends it.
    /// </summary>
    public class Sms
    {
        public string Address { get; set; }

        public string Body { get; set; }

        public string Date { get; set; }
    }
}
