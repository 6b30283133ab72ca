namespace Ranorex.Core.Remoting.Data
{
    /// <summary>
    /// Describes a call in the call log of the device, as the device sends it.
    /// </summary>
    public class PhoneCall
    {
        public string Number { get; set; }

        public string Type { get; set; }

        public string Date { get; set; }

        public int Duration { get; set; }
    }
}
