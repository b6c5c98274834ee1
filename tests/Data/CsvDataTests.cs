using System.Collections.Generic;
using GalraLio.MyGym.DataProcessing.CSV;
using Xunit;

namespace MyGym.Tests.Data
{
    // A row of a shipped config table, read by its column names.
    public class CsvDataTests
    {
        [Fact]
        public void A_row_is_read_by_column_name_and_an_unknown_column_fails()
        {
            var row = new CsvData(new[] { "id", "price", "id" }, new[] { "bench", "150", "other" });

            Assert.Equal("bench", row["id"]);
            Assert.Equal("150", row[1]);
            Assert.Throws<KeyNotFoundException>(() => row["level"]);
        }
    }
}
