namespace FuhrSoftware.Utils.Winform
{
    /// <summary>
    /// A list or combo box item that shows its text and carries a value in ItemData.
    /// </summary>
    public class ListBoxItem
    {
        private string text;
        private object itemData;

        public ListBoxItem(string text, object itemData)
        {
            this.text = text;
            this.itemData = itemData;
        }

        public object ItemData
        {
            get { return itemData; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
