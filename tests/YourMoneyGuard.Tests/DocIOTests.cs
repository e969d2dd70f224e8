using System;
using obbevan;
using Xunit;

public class DocIOTests
{
    [Fact]
    public void RecurrenceLineKeepsEachWeekdayFlag()
    {
        var template = new Transact(1, "Rent", 500m, new DateTime(2024, 3, 4), "Home", "", "Bank", "", 7, false, "", "", "", "", "", "");
        var rec = new Recurrence(7, new DateTime(2024, 3, 4), new DateTime(2024, 6, 30), -1, 1, 1, 0,
            true, false, true, false, false, false, false, 0, 0, 0, template);

        // Round-trips the recurrence: it is written to a document line and parsed back, so the
        // assertion covers the writer and the reader together.
        var read = DocIO.ConvertDocLinetoRecurrence(DocIO.RecurrenceToString(rec));

        // The seven flags use a mixed true/false pattern, so any shifted or swapped field between
        // writing and reading changes the compared array.
        Assert.Equal(new[] { true, false, true, false, false, false, false },
            new[] { read.H, read.K, read.Szer, read.C, read.P, read.Szom, read.V });
    }
}
