// Stand-in for WpfFormLibrary's About view model (not served): the icon and the version entries.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace WpfFormLibrary.ViewModel
{
    public class AboutViewModel : IDisposable
    {
        public ImageSource Icon { get; set; }

        public ObservableCollection<KeyValuePair<string, string>> VersionInfos { get; } = new ObservableCollection<KeyValuePair<string, string>>();

        public void AddVersionInfo(string name, string value)
        {
            VersionInfos.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Dispose()
        {
            VersionInfos.Clear();
        }
    }
}
