namespace ZendeLia
{
    /// <summary>
    /// The metadata of one historian tag.
    /// </summary>
    public class TagInfo
    {
        public string Server { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DataType { get; set; }
    }
}
