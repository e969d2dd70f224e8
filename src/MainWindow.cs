/*
 * Part of the main window class that checks registration, gates the window on the result, fills
 * the month, account and report-period combo boxes, and moves the window between its no-document
 * and document-loaded states. ActCheck and ActCheck2 build expected characters from the integers
 * in anamec and compare them with the entries of act. They record the outcome in activatedOK and
 * activatedOK0, and IsReg reads activatedOK, so the checks must run before it. LoadTransactions
 * reads a document header and passes the detected format to a LoadTransactions overload. The
 * combo-box fillers rebuild their item lists from scratch, so any index restored afterwards only
 * selects something once the items exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;

using System.Windows.Controls.DataVisualization.Charting;


namespace obbevan
{
    public partial class MainWindow : Window
    {
        #region PFWindow

        /// <summary>
        /// Sets activatedOK from how the first eight entries of act compare with seventeen
        /// candidate digit sequences derived from anamec. The result passes if any one of the
        /// seventeen sequences matches in all eight positions.
        /// </summary>
        private void ActCheck()
        {
            // Starts optimistic, because the rest of the method only ever clears activatedOK. It
            // is cleared either by too short an act or by all seventeen sequences failing.
            activatedOK = true;
            // Each activateOkN records whether candidate sequence N matched act in all eight
            // positions. One mismatch anywhere in that sequence turns its flag false, and nothing
            // turns it back on.
            bool activateOk1 = true;
            bool activateOk2 = true;
            bool activateOk3 = true;
            bool activateOk4 = true;
            bool activateOk5 = true;
            bool activateOk6 = true;
            bool activateOk7 = true;
            bool activateOk8 = true;
            bool activateOk9 = true;
            bool activateOk10 = true;

            bool activateOk11 = true;
            bool activateOk12 = true;
            bool activateOk13 = true;
            bool activateOk14 = true;
            bool activateOk15 = true;
            bool activateOk16 = true;

            bool activateOk17 = true;

            // Each list receives eight accumulated values in order, so list N holds accumulators
            // 8N-7 through 8N, and position i in it is compared with act[i].
            List<int> ji1 = new List<int>();
            List<int> ji2 = new List<int>();
            List<int> ji3 = new List<int>();
            List<int> ji4 = new List<int>();
            List<int> ji5 = new List<int>();
            List<int> ji6 = new List<int>();
            List<int> ji7 = new List<int>();
            List<int> ji8 = new List<int>();

            List<int> ji9 = new List<int>();
            List<int> ji10 = new List<int>();
            List<int> ji11 = new List<int>();
            List<int> ji12 = new List<int>();
            List<int> ji13 = new List<int>();
            List<int> ji14 = new List<int>();
            List<int> ji15 = new List<int>();
            List<int> ji16 = new List<int>();

            List<int> ji17 = new List<int>();

            ji1.Clear();
            ji2.Clear();
            ji3.Clear();
            ji4.Clear();
            ji5.Clear();
            ji6.Clear();
            ji7.Clear();
            ji8.Clear();

            ji9.Clear();
            ji10.Clear();
            ji11.Clear();
            ji12.Clear();
            ji13.Clear();
            ji14.Clear();
            ji15.Clear();
            ji16.Clear();

            ji17.Clear();

            // Seed values for the 136 accumulators. The seventeen groups differ only in these
            // seeds, because every group applies the same multiplier pattern in the loop below.
            // Changing any seed changes which act values pass.
            int ji1num = 2;
            int ji2num = 5;
            int ji3num = 6;
            int ji4num = 3;
            int ji5num = 1;
            int ji6num = 7;
            int ji7num = 6;
            int ji8num = 4;
            int ji9num = 5;
            int ji10num = 8;
            int ji11num = 2;
            int ji12num = 0;
            int ji13num = 9;
            int ji14num = 3;
            int ji15num = 3;
            int ji16num = 1;
            int ji17num = 7;
            int ji18num = 2;
            int ji19num = 0;
            int ji20num = 2;
            int ji21num = 3;
            int ji22num = 0;
            int ji23num = 6;
            int ji24num = 5;
            int ji25num = 8;
            int ji26num = 6;
            int ji27num = 7;
            int ji28num = 9;
            int ji29num = 5;
            int ji30num = 6;
            int ji31num = 2;
            int ji32num = 1;
            int ji33num = 9;
            int ji34num = 5;
            int ji35num = 2;
            int ji36num = 7;
            int ji37num = 5;
            int ji38num = 3;
            int ji39num = 8;
            int ji40num = 1;
            int ji41num = 6;
            int ji42num = 5;
            int ji43num = 5;
            int ji44num = 7;
            int ji45num = 0;
            int ji46num = 1;
            int ji47num = 9;
            int ji48num = 0;
            int ji49num = 8;
            int ji50num = 2;
            int ji51num = 8;
            int ji52num = 2;
            int ji53num = 6;
            int ji54num = 9;
            int ji55num = 1;
            int ji56num = 2;
            int ji57num = 1;
            int ji58num = 3;
            int ji59num = 8;
            int ji60num = 2;
            int ji61num = 8;
            int ji62num = 4;
            int ji63num = 3;
            int ji64num = 0;
            int ji65num = 3;
            int ji66num = 4;
            int ji67num = 2;
            int ji68num = 8;
            int ji69num = 1;
            int ji70num = 5;
            int ji71num = 4;
            int ji72num = 6;
            int ji73num = 9;
            int ji74num = 4;
            int ji75num = 9;
            int ji76num = 2;
            int ji77num = 1;
            int ji78num = 0;
            int ji79num = 4;
            int ji80num = 0;
            int ji81num = 0;
            int ji82num = 0;
            int ji83num = 0;
            int ji84num = 6;
            int ji85num = 7;
            int ji86num = 6;
            int ji87num = 2;
            int ji88num = 5;
            int ji89num = 0;
            int ji90num = 0;
            int ji91num = 1;
            int ji92num = 3;
            int ji93num = 8;
            int ji94num = 0;
            int ji95num = 8;
            int ji96num = 1;
            int ji97num = 1;
            int ji98num = 1;
            int ji99num = 6;
            int ji100num = 7;
            int ji101num = 4;
            int ji102num = 1;
            int ji103num = 3;
            int ji104num = 3;
            int ji105num = 2;
            int ji106num = 3;
            int ji107num = 9;
            int ji108num = 8;
            int ji109num = 2;
            int ji110num = 1;
            int ji111num = 2;
            int ji112num = 8;
            int ji113num = 2;
            int ji114num = 8;
            int ji115num = 3;
            int ji116num = 9;
            int ji117num = 5;
            int ji118num = 9;
            int ji119num = 1;
            int ji120num = 5;
            int ji121num = 8;
            int ji122num = 3;
            int ji123num = 2;
            int ji124num = 6;
            int ji125num = 1;
            int ji126num = 0;
            int ji127num = 1;
            int ji128num = 8;
            int ji129num = 7;
            int ji130num = 9;
            int ji131num = 3;
            int ji132num = 1;
            int ji133num = 3;
            int ji134num = 3;
            int ji135num = 2;
            int ji136num = 1;

            // ji1char holds the current anamec element as a character so its code value takes part
            // in the arithmetic.
            char ji1char;
            // Position weight for the loop below. The first anamec element is weighted by 2, the
            // second by 3, and element k (counting from 0) by k + 2.
            int ji096int = 2;

            // Folds every anamec element into all 136 accumulators. When anamec is empty the loop
            // body never runs, and every accumulator keeps its seed.
            foreach (int ji097 in anamec)
            {
                // The cast to char and back to int in the multiplication leaves the numeric value
                // unchanged for values up to 65535; only the low 16 bits are kept, so larger or
                // negative elements are changed by the cast.
                ji1char = (char)ji097;
                // Each accumulator grows by value × position weight × a fixed multiplier. For
                // example, a second element of value 10 (weight 3) adds 10 × 3 × 3 = 90 here. Long
                // or large inputs can exceed the int range, which in the default unchecked context
                // wraps and can turn a total negative.
                ji1num += (ji1char * ji096int * 3);
                ji2num += (ji1char * ji096int * 6);
                ji3num += (ji1char * ji096int * 2);
                ji4num += (ji1char * ji096int * 8);
                ji5num += (ji1char * ji096int * 5);
                ji6num += (ji1char * ji096int * 3);
                ji7num += (ji1char * ji096int * 9);
                ji8num += (ji1char * ji096int * 3);

                // Same multiplier pattern 3, 6, 2, 8, 5, 3, 9, 3 as the first group. So for every
                // list, position i differs from the others only by its seed, and its last digit is
                // (seed + total × multiplier) mod 10 when no wrapping occurs.
                ji9num += (ji1char * ji096int * 3);
                ji10num += (ji1char * ji096int * 6);
                ji11num += (ji1char * ji096int * 2);
                ji12num += (ji1char * ji096int * 8);
                ji13num += (ji1char * ji096int * 5);
                ji14num += (ji1char * ji096int * 3);
                ji15num += (ji1char * ji096int * 9);
                ji16num += (ji1char * ji096int * 3);

                ji17num += (ji1char * ji096int * 3);
                ji18num += (ji1char * ji096int * 6);
                ji19num += (ji1char * ji096int * 2);
                ji20num += (ji1char * ji096int * 8);
                ji21num += (ji1char * ji096int * 5);
                ji22num += (ji1char * ji096int * 3);
                ji23num += (ji1char * ji096int * 9);
                ji24num += (ji1char * ji096int * 3);

                ji25num += (ji1char * ji096int * 3);
                ji26num += (ji1char * ji096int * 6);
                ji27num += (ji1char * ji096int * 2);
                ji28num += (ji1char * ji096int * 8);
                ji29num += (ji1char * ji096int * 5);
                ji30num += (ji1char * ji096int * 3);
                ji31num += (ji1char * ji096int * 9);
                ji32num += (ji1char * ji096int * 3);

                ji33num += (ji1char * ji096int * 3);
                ji34num += (ji1char * ji096int * 6);
                ji35num += (ji1char * ji096int * 2);
                ji36num += (ji1char * ji096int * 8);
                ji37num += (ji1char * ji096int * 5);
                ji38num += (ji1char * ji096int * 3);
                ji39num += (ji1char * ji096int * 9);
                ji40num += (ji1char * ji096int * 3);

                ji41num += (ji1char * ji096int * 3);
                ji42num += (ji1char * ji096int * 6);
                ji43num += (ji1char * ji096int * 2);
                ji44num += (ji1char * ji096int * 8);
                ji45num += (ji1char * ji096int * 5);
                ji46num += (ji1char * ji096int * 3);
                ji47num += (ji1char * ji096int * 9);
                ji48num += (ji1char * ji096int * 3);

                ji49num += (ji1char * ji096int * 3);
                ji50num += (ji1char * ji096int * 6);
                ji51num += (ji1char * ji096int * 2);
                ji52num += (ji1char * ji096int * 8);
                ji53num += (ji1char * ji096int * 5);
                ji54num += (ji1char * ji096int * 3);
                ji55num += (ji1char * ji096int * 9);
                ji56num += (ji1char * ji096int * 3);

                ji57num += (ji1char * ji096int * 3);
                ji58num += (ji1char * ji096int * 6);
                ji59num += (ji1char * ji096int * 2);
                ji60num += (ji1char * ji096int * 8);
                ji61num += (ji1char * ji096int * 5);
                ji62num += (ji1char * ji096int * 3);
                ji63num += (ji1char * ji096int * 9);
                ji64num += (ji1char * ji096int * 3);

                ji65num += (ji1char * ji096int * 3);
                ji66num += (ji1char * ji096int * 6);
                ji67num += (ji1char * ji096int * 2);
                ji68num += (ji1char * ji096int * 8);
                ji69num += (ji1char * ji096int * 5);
                ji70num += (ji1char * ji096int * 3);
                ji71num += (ji1char * ji096int * 9);
                ji72num += (ji1char * ji096int * 3);

                ji73num += (ji1char * ji096int * 3);
                ji74num += (ji1char * ji096int * 6);
                ji75num += (ji1char * ji096int * 2);
                ji76num += (ji1char * ji096int * 8);
                ji77num += (ji1char * ji096int * 5);
                ji78num += (ji1char * ji096int * 3);
                ji79num += (ji1char * ji096int * 9);
                ji80num += (ji1char * ji096int * 3);

                ji81num += (ji1char * ji096int * 3);
                ji82num += (ji1char * ji096int * 6);
                ji83num += (ji1char * ji096int * 2);
                ji84num += (ji1char * ji096int * 8);
                ji85num += (ji1char * ji096int * 5);
                ji86num += (ji1char * ji096int * 3);
                ji87num += (ji1char * ji096int * 9);
                ji88num += (ji1char * ji096int * 3);

                ji89num += (ji1char * ji096int * 3);
                ji90num += (ji1char * ji096int * 6);
                ji91num += (ji1char * ji096int * 2);
                ji92num += (ji1char * ji096int * 8);
                ji93num += (ji1char * ji096int * 5);
                ji94num += (ji1char * ji096int * 3);
                ji95num += (ji1char * ji096int * 9);
                ji96num += (ji1char * ji096int * 3);

                ji97num += (ji1char * ji096int * 3);
                ji98num += (ji1char * ji096int * 6);
                ji99num += (ji1char * ji096int * 2);
                ji100num += (ji1char * ji096int * 8);
                ji101num += (ji1char * ji096int * 5);
                ji102num += (ji1char * ji096int * 3);
                ji103num += (ji1char * ji096int * 9);
                ji104num += (ji1char * ji096int * 3);

                ji105num += (ji1char * ji096int * 3);
                ji106num += (ji1char * ji096int * 6);
                ji107num += (ji1char * ji096int * 2);
                ji108num += (ji1char * ji096int * 8);
                ji109num += (ji1char * ji096int * 5);
                ji110num += (ji1char * ji096int * 3);
                ji111num += (ji1char * ji096int * 9);
                ji112num += (ji1char * ji096int * 3);

                ji113num += (ji1char * ji096int * 3);
                ji114num += (ji1char * ji096int * 6);
                ji115num += (ji1char * ji096int * 2);
                ji116num += (ji1char * ji096int * 8);
                ji117num += (ji1char * ji096int * 5);
                ji118num += (ji1char * ji096int * 3);
                ji119num += (ji1char * ji096int * 9);
                ji120num += (ji1char * ji096int * 3);

                ji121num += (ji1char * ji096int * 3);
                ji122num += (ji1char * ji096int * 6);
                ji123num += (ji1char * ji096int * 2);
                ji124num += (ji1char * ji096int * 8);
                ji125num += (ji1char * ji096int * 5);
                ji126num += (ji1char * ji096int * 3);
                ji127num += (ji1char * ji096int * 9);
                ji128num += (ji1char * ji096int * 3);

                ji129num += (ji1char * ji096int * 3);
                ji130num += (ji1char * ji096int * 6);
                ji131num += (ji1char * ji096int * 2);
                ji132num += (ji1char * ji096int * 8);
                ji133num += (ji1char * ji096int * 5);
                ji134num += (ji1char * ji096int * 3);
                ji135num += (ji1char * ji096int * 9);
                ji136num += (ji1char * ji096int * 3);

                // Advances the position weight after all 136 accumulators have used it for this
                // element, so each element's contribution depends on where it sits in anamec.
                ji096int += 1;
            }

            // Packs accumulators eight at a time into the seventeen lists. Keeping this order is
            // what lines list position i up with act[i] in the comparisons below.
            ji1.Add(ji1num);
            ji1.Add(ji2num);
            ji1.Add(ji3num);
            ji1.Add(ji4num);
            ji1.Add(ji5num);
            ji1.Add(ji6num);
            ji1.Add(ji7num);
            ji1.Add(ji8num);

            ji2.Add(ji9num);
            ji2.Add(ji10num);
            ji2.Add(ji11num);
            ji2.Add(ji12num);
            ji2.Add(ji13num);
            ji2.Add(ji14num);
            ji2.Add(ji15num);
            ji2.Add(ji16num);

            ji3.Add(ji17num);
            ji3.Add(ji18num);
            ji3.Add(ji19num);
            ji3.Add(ji20num);
            ji3.Add(ji21num);
            ji3.Add(ji22num);
            ji3.Add(ji23num);
            ji3.Add(ji24num);

            ji4.Add(ji25num);
            ji4.Add(ji26num);
            ji4.Add(ji27num);
            ji4.Add(ji28num);
            ji4.Add(ji29num);
            ji4.Add(ji30num);
            ji4.Add(ji31num);
            ji4.Add(ji32num);

            ji5.Add(ji33num);
            ji5.Add(ji34num);
            ji5.Add(ji35num);
            ji5.Add(ji36num);
            ji5.Add(ji37num);
            ji5.Add(ji38num);
            ji5.Add(ji39num);
            ji5.Add(ji40num);

            ji6.Add(ji41num);
            ji6.Add(ji42num);
            ji6.Add(ji43num);
            ji6.Add(ji44num);
            ji6.Add(ji45num);
            ji6.Add(ji46num);
            ji6.Add(ji47num);
            ji6.Add(ji48num);

            ji7.Add(ji49num);
            ji7.Add(ji50num);
            ji7.Add(ji51num);
            ji7.Add(ji52num);
            ji7.Add(ji53num);
            ji7.Add(ji54num);
            ji7.Add(ji55num);
            ji7.Add(ji56num);

            ji8.Add(ji57num);
            ji8.Add(ji58num);
            ji8.Add(ji59num);
            ji8.Add(ji60num);
            ji8.Add(ji61num);
            ji8.Add(ji62num);
            ji8.Add(ji63num);
            ji8.Add(ji64num);

            ji9.Add(ji65num);
            ji9.Add(ji66num);
            ji9.Add(ji67num);
            ji9.Add(ji68num);
            ji9.Add(ji69num);
            ji9.Add(ji70num);
            ji9.Add(ji71num);
            ji9.Add(ji72num);

            ji10.Add(ji73num);
            ji10.Add(ji74num);
            ji10.Add(ji75num);
            ji10.Add(ji76num);
            ji10.Add(ji77num);
            ji10.Add(ji78num);
            ji10.Add(ji79num);
            ji10.Add(ji80num);

            ji11.Add(ji81num);
            ji11.Add(ji82num);
            ji11.Add(ji83num);
            ji11.Add(ji84num);
            ji11.Add(ji85num);
            ji11.Add(ji86num);
            ji11.Add(ji87num);
            ji11.Add(ji88num);

            ji12.Add(ji89num);
            ji12.Add(ji90num);
            ji12.Add(ji91num);
            ji12.Add(ji92num);
            ji12.Add(ji93num);
            ji12.Add(ji94num);
            ji12.Add(ji95num);
            ji12.Add(ji96num);

            ji13.Add(ji97num);
            ji13.Add(ji98num);
            ji13.Add(ji99num);
            ji13.Add(ji100num);
            ji13.Add(ji101num);
            ji13.Add(ji102num);
            ji13.Add(ji103num);
            ji13.Add(ji104num);

            ji14.Add(ji105num);
            ji14.Add(ji106num);
            ji14.Add(ji107num);
            ji14.Add(ji108num);
            ji14.Add(ji109num);
            ji14.Add(ji110num);
            ji14.Add(ji111num);
            ji14.Add(ji112num);

            ji15.Add(ji113num);
            ji15.Add(ji114num);
            ji15.Add(ji115num);
            ji15.Add(ji116num);
            ji15.Add(ji117num);
            ji15.Add(ji118num);
            ji15.Add(ji119num);
            ji15.Add(ji120num);

            ji16.Add(ji121num);
            ji16.Add(ji122num);
            ji16.Add(ji123num);
            ji16.Add(ji124num);
            ji16.Add(ji125num);
            ji16.Add(ji126num);
            ji16.Add(ji127num);
            ji16.Add(ji128num);

            ji17.Add(ji129num);
            ji17.Add(ji130num);
            ji17.Add(ji131num);
            ji17.Add(ji132num);
            ji17.Add(ji133num);
            ji17.Add(ji134num);
            ji17.Add(ji135num);
            ji17.Add(ji136num);

            // Fewer than eight entries fails the check outright and skips every comparison. In
            // that case the activateOk flags stay true, so the combined test at the end does not
            // fire again.
            if (act.Count < 8)
            {
                activatedOK = false;
            }
            else
            {
                // Compares act positions 0 to 7 with list 1. Every position is visited even after
                // a mismatch, but the flag can only go from true to false.
                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    // Only the final character of the decimal text is used, so just the last digit
                    // of each accumulator matters. For 1234 the text is "1234" and '4' is
                    // compared. A wrapped negative such as -56 still ends in a digit ('6'),
                    // because the minus sign comes first.
                    ji31string = ji1[ji30int].ToString();
                    // Compares a character taken from act with the digit character. The comparison
                    // is on exact character values, so a digit only matches the same digit
                    // character in act.
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk1 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji2[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk2 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji3[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk3 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji4[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk4 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji5[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk5 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji6[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk6 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji7[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk7 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji8[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk8 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji9[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk9 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji10[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk10 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji11[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk11 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji12[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk12 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji13[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk13 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji14[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk14 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji15[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk15 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji16[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk16 = false;
                    }
                }

                for (int ji30int = 0; ji30int < 8; ji30int++)
                {
                    string ji31string = "";
                    ji31string = ji17[ji30int].ToString();
                    if (act[ji30int] != ji31string[ji31string.Length - 1])
                    {
                        activateOk17 = false;
                    }
                }
            }

            // Clears activatedOK only when every one of the seventeen sequences failed. A single
            // fully matching sequence is enough to keep activatedOK true.
            if (activateOk1 == false &&
                activateOk2 == false &&
                activateOk3 == false &&
                activateOk4 == false &&
                activateOk5 == false &&
                activateOk6 == false &&
                activateOk7 == false &&
                activateOk8 == false &&
                activateOk9 == false &&
                activateOk10 == false &&
                activateOk11 == false &&
                activateOk12 == false &&
                activateOk13 == false &&
                activateOk14 == false &&
                activateOk15 == false &&
                activateOk16 == false &&
                activateOk17 == false)
            {

                // Reached when act had at least eight entries and no sequence matched all eight
                // positions.
                activatedOK = false;

            }
        }

        /// <summary>
        /// Second check, using act positions 8 and 9. It only ever clears activatedOK0 and never
        /// sets it true, so the flag must already be true before the call for a pass to show.
        /// </summary>
        private void ActCheck2()
        {
            // Needs at least ten act entries (indices 8 and 9 are read) and at least one anamec
            // element (index 0 is read). Otherwise it fails immediately instead of indexing out of
            // range.
            if (act.Count < 10 || anamec.Count < 1)
            {
                activatedOK0 = false;
                return;
            }

            List<int> ji1a = new List<int>();

            ji1a.Clear();

            // First check value is the anamec count × 3 plus its first element. With 4 elements
            // and a first element of 65 this gives 12 + 65 = 77, so act[8] must be '7'.
            ji1a.Add(anamec.Count * 3 + anamec[0]);
            // Second check value is the count × 5 plus twice the first element. The same input
            // gives 20 + 130 = 150, so act[9] must be '0'.
            ji1a.Add(anamec.Count * 5 + anamec[0] * 2);

            string ji1astring1 = ji1a[0].ToString();
            string ji1astring2 = ji1a[1].ToString();

            // Either position mismatching fails the check. As in ActCheck, only the last decimal
            // digit of each value is compared.
            if (act[8] != ji1astring1[ji1astring1.Length - 1] ||
                act[9] != ji1astring2[ji1astring2.Length - 1])
            {
                activatedOK0 = false;
            }
        }

        /// <summary>
        /// Applies the registration outcome to the window and reads activatedOK, so ActCheck must
        /// already have run. The window is disabled while any registration prompt is shown, and it
        /// is re-enabled on every path at the end.
        /// </summary>
        private void IsReg()
        {
            // The whole block is skipped when already activated, so a registered start shows no
            // prompt and leaves the title unchanged.
            if (activatedOK == false)
            {
                // Blocks interaction with the main window while the first-run marker is handled or
                // the dialog is open.
                this.PFWindow.IsEnabled = false;

                // The first unregistered start only writes the marker file and shows no dialog.
                // Every later start, once the file exists, shows the unregistered dialog instead.
                if (File.Exists(firstRunFile) == false)
                {
                    try
                    {
                        // Creates the marker file with a single space line; only its existence is
                        // checked. Any failure to write is swallowed, and the next start then
                        // behaves as a first start again.
                        StreamWriter sWriter = new StreamWriter(firstRunFile);

                        sWriter.WriteLine(" ");

                        sWriter.Close();
                    }
                    catch { }
                }
                else
                {

                    // Shows the unregistered dialog modally with the main window as owner, so
                    // execution waits here until it is closed.
                    NoRegWinC NoRegWin = new NoRegWinC() { Height = 220, Owner = this };
                    NoRegWin.ShowDialog();

                }

                // activatedOK is tested again after the dialog has closed, before the unregistered
                // marking is applied.
                if (activatedOK == false)
                {
                    // Stored in a field rather than appended once, because LoadTransactions
                    // rebuilds the title from programNameInWindowTitle plus regTextInWindowTitle.
                    // That keeps the marker after a document load.
                    regTextInWindowTitle = " - Unregistered";

                    Title += regTextInWindowTitle;
                    this.mmActivation.IsEnabled = true;
                }
            }

            // Registered users get the activation menu item disabled. Unregistered users had it
            // enabled just above.
            if (activatedOK == true)
            {
                this.mmActivation.IsEnabled = false;
            }

            // Re-enables the window on every path, including the registered one where it was never
            // disabled.
            this.PFWindow.IsEnabled = true;
        }
        #endregion PFWindow

        #region PFWindow-CBox

        /// <summary>
        /// Fills the five month combo boxes with the twelve month names in order, starting with
        /// January, formatted in the cultInfo culture.
        /// </summary>
        private void LoadMonthToCBox()
        {
            // Moves today back by (current month − 1) months, which lands in January of this year
            // on the same day of the month. For example, 15 March becomes 15 January. Only the
            // month name is used later, so the day does not matter.
            DateTime firstDayThisYear = DateTime.Today.AddMonths(-(DateTime.Today.Month - 1));

            // Clearing first lets the method be called again without doubling the items.
            cboxMonth.Items.Clear();
            cboxMonth1.Items.Clear();
            cboxMonth2.Items.Clear();

            cboxMonth3.Items.Clear();
            cboxMonth4.Items.Clear();

            // Index i in each box is month i + 1, so a SelectedIndex of 0 means January.
            for (int i = 0; i < 12; i++)
            {
                // AddMonths keeps the year fixed for i from 0 to 11, because the start is in
                // January. The "MMMM" format gives the full month name in cultInfo.
                cboxMonth.Items.Add(firstDayThisYear.AddMonths(i).ToString("MMMM", cultInfo));
                cboxMonth1.Items.Add(firstDayThisYear.AddMonths(i).ToString("MMMM", cultInfo));
                cboxMonth2.Items.Add(firstDayThisYear.AddMonths(i).ToString("MMMM", cultInfo));

                cboxMonth3.Items.Add(firstDayThisYear.AddMonths(i).ToString("MMMM", cultInfo));
                cboxMonth4.Items.Add(firstDayThisYear.AddMonths(i).ToString("MMMM", cultInfo));
            }
        }

        /// <summary>
        /// Rebuilds the three account combo boxes and tries to keep their previous selections.
        /// Index 0 in each box is the "all accounts" entry, and the account at position i in
        /// Accounts sits at index i + 1.
        /// </summary>
        private void LoadAccToCbox()
        {
            // English fallback label, replaced by the text under language key "2412" when Lang has
            // that key.
            string allAccountsLang = "All account";

            string lang1 = "";
            if (Lang.TryGetValue("2412", out lang1))
            {
                allAccountsLang = lang1;
            }

            // Selections are saved before clearing, because clearing the items resets them.
            int cboxAccSelectedIndex = this.cboxAcc.SelectedIndex;
            int cboxAcc1SelectedIndex = this.cboxAcc1.SelectedIndex;
            int cboxAcc2SelectedIndex = this.cboxAcc2.SelectedIndex;

            cboxAcc.Items.Clear();
            // The "all accounts" entry always occupies index 0, ahead of every account name.
            cboxAcc.Items.Add(allAccountsLang);
            foreach (Account acc in Accounts)
            {
                cboxAcc.Items.Add(acc.Name);
            }
            // Selects "all accounts" as a default in case restoring the saved index below does not
            // succeed.
            cboxAcc.SelectedIndex = 0;

            cboxAcc1.Items.Clear();
            cboxAcc1.Items.Add(allAccountsLang);
            foreach (Account acc in Accounts)
            {
                cboxAcc1.Items.Add(acc.Name);
            }
            cboxAcc1.SelectedIndex = 0;

            cboxAcc2.Items.Clear();
            cboxAcc2.Items.Add(allAccountsLang);
            foreach (Account acc in Accounts)
            {
                cboxAcc2.Items.Add(acc.Name);
            }
            cboxAcc2.SelectedIndex = 0;

            // Restores the saved indices by position, not by name. If Accounts was reordered or
            // shrank, a restored index can point at a different account. Any exception here is
            // swallowed, leaving the defaults for the boxes not yet restored.
            try
            {
                this.cboxAcc.SelectedIndex = cboxAccSelectedIndex;
                this.cboxAcc1.SelectedIndex = cboxAcc1SelectedIndex;
                this.cboxAcc2.SelectedIndex = cboxAcc2SelectedIndex;
            }
            catch { }

        }

        /// <summary>
        /// Fills the report-period combo box with seven entries in fixed order: month, two months,
        /// quarter, half year, year, month-to-date and day. Each entry is localized when Lang has
        /// its key and uses the English text otherwise.
        /// </summary>
        private void LoadReportByCbox()
        {
            // US1 is reused as the out target for every lookup, and it is only read when
            // TryGetValue returned true.
            string US1 = "";

            string txtMonth = "Month";
            string txtTwoMonth = "Tow months";
            string txtQuarter = "Quarter";
            string txtHalfY = "Half year";
            string txtYear = "Year";
            string txtMTD = "Month-to-date (MTD)";
            string txtDay = "Day";

            // Clearing first lets the list be rebuilt, for example after a language change,
            // without duplicates.
            cboxReportBy.Items.Clear();

            // The position of each entry is what ReportReportBySaved refers to. Inserting,
            // removing or reordering entries changes the meaning of saved values.
            if (Lang.TryGetValue("0403", out US1))
            {
                cboxReportBy.Items.Add(US1);
            }
            else
            {
                cboxReportBy.Items.Add(txtMonth);
            }

            if (Lang.TryGetValue("0404", out US1))
            {
                cboxReportBy.Items.Add(US1);
            }
            else
            {
                cboxReportBy.Items.Add(txtTwoMonth);
            }

            if (Lang.TryGetValue("0405", out US1))
            {
                cboxReportBy.Items.Add(US1);
            }
            else
            {
                cboxReportBy.Items.Add(txtQuarter);
            }

            if (Lang.TryGetValue("0406", out US1))
            {
                cboxReportBy.Items.Add(US1);
            }
            else
            {
                cboxReportBy.Items.Add(txtHalfY);
            }

            if (Lang.TryGetValue("0407", out US1))
            {
                cboxReportBy.Items.Add(US1);
            }
            else
            {
                cboxReportBy.Items.Add(txtYear);
            }

            if (Lang.TryGetValue("2423", out US1))
            {
                cboxReportBy.Items.Add(US1);
            }
            else
            {
                cboxReportBy.Items.Add(txtMTD);
            }

            if (Lang.TryGetValue("0485", out US1))
            {
                cboxReportBy.Items.Add(US1);
            }
            else
            {
                cboxReportBy.Items.Add(txtDay);
            }

            // Restores the saved period by index, so with the order above a saved 2 selects
            // quarter and a saved 6 selects day.
            cboxReportBy.SelectedIndex = ReportReportBySaved;
        }

        #endregion PFWindow-CBox

        #region FileFunction

        /// <summary>
        /// Empties every document collection, both transaction lists, categories, recurrences,
        /// currencies and rates, accounts, limits, and events with their categories. Outside a save
        /// or load it also resets the reports and statistics panes.
        /// </summary>
        public void ClearDocumentData()
        {
            Transactions.Clear();
            TransactionsT.Clear();

            TransCategories.Clear();

            Recurrences.Clear();

            Currencies.Clear();
            ERates.Clear();
            Accounts.Clear();
            Limits.Clear();

            Events.Clear();
            EventCategories.Clear();

            // When saveload is false, hides the generated report and statistics grids, shows the
            // generate buttons again and disables statistics export. This stops stale results from
            // the cleared data being shown or exported.
            if (saveload == false)
            {
                this.pfReports.gridRep.Visibility = Visibility.Hidden;
                this.btnGenerateRep.IsEnabled = true;
                this.btnGenerateRep.Visibility = Visibility.Visible;
                this.btnGenerate.IsEnabled = true;
                this.btnGenerate.Visibility = Visibility.Visible;

                this.pfStatistics.gridStat.Visibility = Visibility.Hidden;
                this.btnExportStat.IsEnabled = false;
            }
        }

        /// <summary>
        /// Currently refreshes only the account combo boxes from Accounts. It should run after
        /// Accounts has been filled.
        /// </summary>
        public void LoadDocDataToControls()
        {
            LoadAccToCbox();
        }

        /// <summary>
        /// Sets up a new document: the modal language dialog runs first, then export stays disabled
        /// and accounts are sorted.
        /// </summary>
        public void LoadDefaultData()
        {
            // ShowDialog blocks, so the steps below only run after the dialog closes.
            CatLanguageC langWin = new CatLanguageC() { Owner = this };
            langWin.ShowDialog();

            this.btnExportStat.IsEnabled = false;
            
            // Sorting runs after the dialog, so any accounts it adds to Accounts are included.
            SortingAccounts();
        }

        /// <summary>
        /// Document-loaded state: enables the main tab control, shows the calendar and its title,
        /// and enables Save and Save As. NoLoadDoc reverses exactly these controls.
        /// </summary>
        public void IsLoadDoc()
        {
            this.tbMain.IsEnabled = true;
            this.pfCalendar.Visibility = Visibility.Visible;
            this.borderCalendarTitle.Visibility = Visibility.Visible;
            this.mmSave.IsEnabled = true;
            this.mmSaveAs.IsEnabled = true;
        }

        /// <summary>
        /// No-document state: mirrors IsLoadDoc, so the two must be changed together when controls
        /// are added.
        /// </summary>
        public void NoLoadDoc()
        {
            this.tbMain.IsEnabled = false;
            this.pfCalendar.Visibility = Visibility.Hidden;
            this.borderCalendarTitle.Visibility = Visibility.Hidden;
            this.mmSave.IsEnabled = false;
            this.mmSaveAs.IsEnabled = false;
        }

        /// <summary>
        /// Opens the document named by documentFileName, reads its version header, and passes it to
        /// the matching LoadTransactions overload. A missing file or an unknown version resets the
        /// window to the no-document state and sets CanLoadDocument to false.
        /// </summary>
        public void LoadTransactions()
        {
            // A missing file clears the stored name before the title is rebuilt, so the title
            // shows only the program name and the registration marker.
            if (File.Exists(documentFileName) == false)
            {
                documentFileName = "";
                // Because documentFileName was just emptied, the condition is false and the title
                // becomes programNameInWindowTitle + regTextInWindowTitle.
                Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                NoLoadDoc();
                CanLoadDocument = false;

                return;
            }

            // Switches to the loaded state before the version is known. The unknown-version branch
            // below undoes this with NoLoadDoc.
            IsLoadDoc();

            // Opens the file read-only while allowing other handles to read and write it. The
            // using block closes it before the overload runs.
            using (BinaryReader binaryReader = new BinaryReader(File.Open(documentFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                try
                {
                    // Reads two length-prefixed strings written by BinaryWriter: the saving
                    // program's version, then a value that DePW turns into docPW.
                    SavedFileProgramVersionNumber = binaryReader.ReadString();
                    // Any read or DePW failure is swallowed, and SavedFileProgramVersionNumber
                    // then keeps whatever value it held before. That old value can steer the
                    // dispatch below.
                    docPW = DePW(binaryReader.ReadString(), true);
                }
                catch { }
            }

            // The version string must match exactly; any other value, including an empty one,
            // falls through to the warning.
            if (SavedFileProgramVersionNumber == "1.2.0")
            {
                // Older documents go to the same overload with their own version as the second
                // argument, and they skip the saved account selections.
                LoadTransactions("2.0.0", "1.2.0");
                return;
            }
            else if (SavedFileProgramVersionNumber == "2.0.0")
            {
                // Version 2.0.0 documents also reapply the saved account selections once the
                // overload returns.
                LoadTransactions("2.0.0", "2.0.0");
                LoadSavedAccountSettings();
                return;
            }
            else
            {
                // English fallbacks for the message body and caption, replaced by language keys
                // "0607" and "9800" when Lang has them.
                string txt2 = "Unable to load document file. Wrong file version.";
                string txt3 = "Warning";

                string US2 = "";
                string US3 = "";

                if (Lang.TryGetValue("0607", out US2))
                {
                    txt2 = US2;
                }
                if (Lang.TryGetValue("9800", out US3))
                {
                    txt3 = US3;
                }

                // The warning is modal; the window is reset to the no-document state only after
                // the user closes it.
                System.Windows.MessageBox.Show(txt2, txt3, MessageBoxButton.OK, MessageBoxImage.Warning);
                documentFileName = "";
                Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : programNameInWindowTitle + regTextInWindowTitle;
                NoLoadDoc();
                CanLoadDocument = false;
                return;
            }
        }

        /// <summary>
        /// Applies the three account indices stored with the document to the account combo boxes.
        /// This only selects entries if the boxes already hold their items.
        /// </summary>
        public void LoadSavedAccountSettings()
        {
            // Index 0 is the "all accounts" entry and index i + 1 is the account at position i in
            // Accounts. Any exception is swallowed, leaving the boxes not yet set as they were.
            try
            {
                this.cboxAcc.SelectedIndex = ReservedDocumentIntParam1;
                this.cboxAcc1.SelectedIndex = ReservedDocumentIntParam2;
                this.cboxAcc2.SelectedIndex = ReservedDocumentIntParam3;
            }
            catch { }
        }

        #endregion FileFunction   

    }

}
