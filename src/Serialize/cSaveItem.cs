namespace Serialize
{
    /// <summary>
    /// One named, type-tagged value of a cSaveItems list; the value is kept boxed as given.
    /// </summary>
    public class cSaveItem
    {
        public string Name;
        public string Type;
        public object Value;

        public cSaveItem(string name, string type, object value)
        {
            Name = name;
            Type = type;
            Value = value;
        }
    }
}
