/*
 * Holds a category and subcategory pair with a limit amount and a spending amount, all set by the
 * constructor and changeable afterwards through public setters.
 */
namespace obbevan
{
    public class CollectionMLimit
    {

        public CollectionMLimit(string category, string subcategory, decimal limit,decimal spending) {
            this.Category = category;
            this.SubCategory = subcategory;
            this.Limit = limit;
            this.Spending = spending;
        }

        public string Category { set; get; }
        public string SubCategory { set; get; }
        public decimal Limit { set; get; }
        public decimal Spending { set; get; }
    }
}
