/*
 * Groups a payee's number, contact strings, note and StrforBool string with two observable
 * collections, one of AttachedFile and one of Links items, all set through one constructor.
 */
using System.Collections.ObjectModel;

namespace obbevan
{
    public class Payee
	{
        /// <summary>
        /// Collections are kept by reference, not copied, so this payee shares them with the
        /// caller, and nulls are stored unchecked.
        /// </summary>
        public Payee(int number, string description, string web, string email, string address, string phone, string note, string strforbool, ObservableCollection<AttachedFile> attachedFiles, ObservableCollection<Links> links)
        {
            Number = number;
            Description = description;
            Web = web;
            Email = email;
            Address = address;
            Phone = phone;
            Note = note;
            StrforBool = strforbool;
            AttachedFiles = attachedFiles;
            Links = links;
        }
        public int Number { get; set; }
        public string Description { get; set; }
        public string Web { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Note { get; set; }
        public string StrforBool { get; set; }

        /// <summary>
        /// Adding or removing items raises change events, but assigning a new collection raises
        /// none, because the class has no property notification.
        /// </summary>
        public ObservableCollection<AttachedFile> AttachedFiles { get; set; }
        public ObservableCollection<Links> Links { get; set; }
	}
}
