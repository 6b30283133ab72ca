/*
 * Fills an icon combo box from a map of display names to platforms, pairing each name with its
 * platform's icon.
 */
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core.Data;
using Ranorex.Core.Remoting;

namespace Ranorex.Controls
{
    /// <summary>
    /// ImageTextItem to fill IconComboBox by device platform
    /// </summary>
    public class MobilePlatformHintComboBox : IconComboBox
    {
        /// <summary>
        /// Maps each platform to its icon. The Unknown entry is also the fallback for platforms
        /// that are not listed.
        /// </summary>
        private static readonly Dictionary<RemotePlatform, Image> imageMap = new Dictionary<RemotePlatform, Image>
        {
            {RemotePlatform.Unknown, Images.MobileDevice16},
            {RemotePlatform.Android, Images.MobileAndroid16},
            {RemotePlatform.Ios,  Images.MobileApple16}
        };

        /// <summary>
        /// Constructor, uses a VariableStore.
        /// </summary>
        /// <param name="varStore">Variable store</param>
        public MobilePlatformHintComboBox(VariableStore varStore) : base(varStore)
        {
        }

        /// <summary>
        /// Adds range of strings to combo box 
        /// </summary>
        /// <param name="entries">Entries</param>
        public void AddRange(Dictionary<string, Ranorex.Core.Remoting.RemotePlatform> entries)
        {
            // Items are appended in the dictionary's enumeration order, and existing items are
            // kept. Each key becomes the item text. A platform other than Unknown, Android or Ios
            // gets the Unknown icon.
            foreach (var entryKey in entries.Keys)
            {
                var platform = entries[entryKey];
                if (imageMap.ContainsKey(platform))
                {
                    var item = new ImageTextItem(entryKey, imageMap[platform]);
                    Items.Add(item);
                }
                else
                {
                    var item = new ImageTextItem(entryKey, imageMap[RemotePlatform.Unknown]);
                    Items.Add(item);
                }
            }
        }
    }
}
