/*
 * Checks QIFReader.Read against small line arrays. A block becomes a record only once a caret line
 * closes it, and blank lines are skipped. Blocks under the account and category headers give no
 * record. Address lines fill in order and start again for each record. A field with no line in its
 * block is expected to be an empty string, not null.
 */
using obbevan;
using Xunit;

public class QifReaderTests
{
    [Fact]
    public void ReadsEachCaretEndedBlockOfOurOwnExportAsOneRecord()
    {
        var records = QIFReader.Read(new[] {
            "!Type:Cash",
            "D3/15/2024", "T-12.5", "LFood:Groceries", "PMarket", "MWeekly", "^",
            "D3/16/2024", "T100", "PSalary", "^",
        });

        Assert.Equal(2, records.Count);
        Assert.Equal("3/15/2024", records[0].D);
        Assert.Equal("-12.5", records[0].T);
        Assert.Equal("Food", records[0].C);
        Assert.Equal("Groceries", records[0].SC);
        Assert.Equal("Food:Groceries", records[0].L);
        Assert.Equal("Market", records[0].P);
        Assert.Equal("Weekly", records[0].M);
        Assert.Equal("Salary", records[1].P);
        Assert.Equal("", records[1].M);
        Assert.Equal("", records[1].C);
    }

    [Fact]
    public void CategoryWithoutColonHasNoSubcategory()
    {
        var record = QIFReader.Read(new[] { "LRent", "^" })[0];

        Assert.Equal("Rent", record.C);
        Assert.Equal("", record.SC);
    }

    /// <summary>
    /// The first record has seven A lines, but only the first six are asserted, against A1 to A6.
    /// The single A line of the second record must land in A1 again, with A2 empty.
    /// </summary>
    [Fact]
    public void AddressLinesFillInOrderAndStartAgainInTheNextRecord()
    {
        var records = QIFReader.Read(new[] {
            "A1", "A2", "A3", "A4", "A5", "A6", "A7", "^",
            "ANext", "^",
        });

        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" },
            new[] { records[0].A1, records[0].A2, records[0].A3, records[0].A4, records[0].A5, records[0].A6 });
        Assert.Equal("Next", records[1].A1);
        Assert.Equal("", records[1].A2);
    }

    [Fact]
    public void AccountAndCategoryListsAreNotTransactions()
    {
        // The account and category sections each close a block with a caret, yet the only record
        // expected comes from the Bank block, so its P must be Bread.
        var records = QIFReader.Read(new[] {
            "!Account", "NWallet", "D3/1/2024", "$50", "^",
            "!Type:Cat", "NFood", "E", "^",
            "!Type:Bank", "D3/2/2024", "T-5", "PBread", "^",
        });

        Assert.Single(records);
        Assert.Equal("Bread", records[0].P);
    }

    [Fact]
    public void LinesAfterTheLastCaretMakeNoRecordAndBlankLinesAreSkipped()
    {
        // The blank line between PFirst and T1 does not split the block, so P and T stay in one
        // record. The trailing PUnfinished has no caret after it and yields no second record.
        var records = QIFReader.Read(new[] { "PFirst", "", "T1", "^", "PUnfinished" });

        Assert.Single(records);
        Assert.Equal("1", records[0].T);
    }
}
