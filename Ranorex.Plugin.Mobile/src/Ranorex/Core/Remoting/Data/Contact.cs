namespace Ranorex.Core.Remoting.Data
{
    /// <summary>
    /// Describes a contact in the address book of the device, as the device sends it.
    /// </summary>
    public class Contact
    {
        public string Name { get; set; }

        public string Number { get; set; }

        public string Email { get; set; }
    }
}
