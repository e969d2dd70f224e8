/*
 * Pairs an int Trans with a decimal List, both set by the constructor and settable later.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace obbevan
{    
    public class TransConnection
    {
        public TransConnection (int trans, int list)
        {
            Trans = trans;
            // The int argument widens implicitly to decimal, so List starts as a whole number.
            List = list;
        }
        public int Trans { set; get; }
        public decimal List { set; get; }
    }
}
