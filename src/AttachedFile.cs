/*
 * Holds an attached file's number, file string, description and note, set by the constructor and
 * writable later.
 */
namespace obbevan
{
    public class AttachedFile
    {
        public AttachedFile(byte number, string file, string description, string note)
        {
            Number = number;
            File = file;
            Description = description;
            Note = note;
        }
        /// <summary>
        /// A byte, so values range from 0 to 255.
        /// </summary>
        public byte Number { get; set; }
        public string File { get; set; }
        public string Description { get; set; }
        public string Note { get; set; }
	}
}
