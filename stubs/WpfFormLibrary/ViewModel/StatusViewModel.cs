// Stand-in for WpfFormLibrary's Status view model (not served): the icon and the status flags.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace WpfFormLibrary.ViewModel
{
    public class StatusViewModel : IDisposable
    {
        public ImageSource Icon { get; set; }

        public List<KeyValuePair<string, string>> StatusFlags { get; private set; } = new List<KeyValuePair<string, string>>();

        public void SetStatusFlags(List<KeyValuePair<string, string>> flags)
        {
            StatusFlags = flags;
        }

        public void Dispose()
        {
            StatusFlags = new List<KeyValuePair<string, string>>();
        }
    }
}
