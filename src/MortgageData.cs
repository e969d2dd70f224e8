/*
 * Two plain value holders whose constructors only copy their arguments into settable properties.
 * MortgageData keeps a year and month with principal, interest, TIP and balance amounts. YearMData
 * keeps the same amounts keyed by year alone.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls.DataVisualization;
using Microsoft.Windows.Controls;

namespace obbevan
{
    /// <summary>
    /// Per-month record; Month sits alongside Year so each instance names one month of one year.
    /// </summary>
    public class MortgageData
    {
        public MortgageData(int year,int month,decimal principal,decimal interest,decimal tip,decimal balance)
        {
            this.Year = year;
            this.Month = month;
            this.Principal = principal;
            this.Interest = interest;
            this.TIP = tip;
            this.Balance = balance;
        }
        public int Year { get; set; }
        public int Month { get; set; }
        public decimal Principal { get; set; }
        public decimal Interest { get; set; }
        public decimal TIP { get; set; }
        public decimal Balance { get; set; }
    }
    /// <summary>
    /// Per-year counterpart of MortgageData; it carries no Month.
    /// </summary>
    public class YearMData
    {
        public YearMData(int year,  decimal principal, decimal interest, decimal tip, decimal balance)
        {
            this.Year = year;
            this.Principal = principal;
            this.Interest = interest;
            this.TIP = tip;
            this.Balance = balance;
        }
        public int Year { get; set; }
        public decimal Principal { get; set; }
        public decimal Interest { get; set; }
        public decimal TIP { get; set; }
        public decimal Balance { get; set; }
    }
}
