namespace Ranorex.Controls.Components
{
    /// <summary>
    /// Named style values (colors, fonts, paddings) and their application to the page controls.
    /// </summary>
    internal interface ILayoutStyle
    {
        ILayoutStyle Register(string id, object value);

        bool Exists<T>(string id);

        T Resolve<T>(string id);

        void Apply<ItemType>(Controls.RanorexListView<ItemType> listView) where ItemType : class, IItem;

        void Apply(System.Windows.Forms.Label label);

        void Apply(System.Windows.Forms.Button button, string controlId);
    }
}
