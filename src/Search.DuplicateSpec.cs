using System;

namespace obbevan
{
    public partial class Search
    {
        // Results of DuplicateSpecC (types 1 and 3); nothing in this version opens it.
        public static bool duplicateSpecOK, duplicateRemind, duplicateRemindChange, duplicateVoid, duplicateVoidChange, duplicateShow, duplicateShowChange;
        public static DateTime duplicateSpecDate;
    }
}
