/*
 * Holds a numbered tag with a description and a System.Windows.Media colour, all writable.
 */
using System.Windows.Media;

namespace obbevan
{
	public class Tags
	{
        public Tags(int number, string description, Color col)
        {
            Number = number;
            Description = description;
            Col = col;
        }

		public int Number { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Color is a struct, so it is stored by value.
        /// </summary>
        public Color Col { get; set; }	
	}
}
