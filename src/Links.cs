/*
 * Holds one link entry: a number, the link text, a description and a note. All of them can be set
 * after construction.
 */
namespace obbevan
{
    public class Links
    {
        public Links(byte number, string link, string description, string note)
        {
            Number = number;
            Link = link;
            Description = description;
            Note = note;
        }
        public byte Number { get; set; }
        public string Link { get; set; }
        public string Description { get; set; }
        public string Note { get; set; }
    }
}
