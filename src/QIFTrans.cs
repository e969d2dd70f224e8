using System.Collections.Generic;

namespace obbevan
{
    /// <summary>
    /// One record of a QIF file, each line's text under its code letter. C and SC are the category
    /// and subcategory taken from the L line ("Cat:Sub"), L keeps the whole line. A code the record
    /// lacks stays "".
    /// </summary>
    public class QIFTrans
    {
        public string D { get; set; } = "";
        public string T { get; set; } = "";
        public string C { get; set; } = "";
        public string SC { get; set; } = "";
        public string N { get; set; } = "";
        public string P { get; set; } = "";
        public string M { get; set; } = "";
        public string A1 { get; set; } = "";
        public string A2 { get; set; } = "";
        public string A3 { get; set; } = "";
        public string A4 { get; set; } = "";
        public string A5 { get; set; } = "";
        public string A6 { get; set; } = "";
        public string L { get; set; } = "";
    }

    /// <summary>
    /// Reads the transactions of a QIF file: one record per block ended by a "^" line, the first
    /// character of a line is its code. "!" lines are headers; the blocks of the account,
    /// category, class and memorized lists are not transactions and are left out.
    /// </summary>
    public static class QIFReader
    {
        public static List<QIFTrans> Read(IEnumerable<string> lines)
        {
            List<QIFTrans> records = new List<QIFTrans>();
            QIFTrans record = new QIFTrans();
            int addressLines = 0;
            bool inList = false;
            foreach (string line in lines)
            {
                if (line.Length == 0)
                    continue;
                string value = line.Substring(1);
                switch (line[0])
                {
                    case '!':
                        string header = line.Trim().ToLowerInvariant();
                        if (header.StartsWith("!type:"))
                            inList = header == "!type:cat" || header == "!type:class" || header == "!type:memorized";
                        else if (header == "!account")
                            inList = true;
                        break;
                    case '^':
                        if (!inList)
                            records.Add(record);
                        record = new QIFTrans();
                        addressLines = 0;
                        break;
                    case 'D': record.D = value; break;
                    case 'T': record.T = value; break;
                    case 'N': record.N = value; break;
                    case 'P': record.P = value; break;
                    case 'M': record.M = value; break;
                    case 'A':
                        // Up to six address lines, in the order they come.
                        addressLines++;
                        if (addressLines == 1) record.A1 = value;
                        if (addressLines == 2) record.A2 = value;
                        if (addressLines == 3) record.A3 = value;
                        if (addressLines == 4) record.A4 = value;
                        if (addressLines == 5) record.A5 = value;
                        if (addressLines == 6) record.A6 = value;
                        break;
                    case 'L':
                        record.L = value;
                        int colon = value.IndexOf(':');
                        record.C = colon < 0 ? value : value.Substring(0, colon);
                        record.SC = colon < 0 ? "" : value.Substring(colon + 1);
                        break;
                }
            }
            return records;
        }
    }
}
