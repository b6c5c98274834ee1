using System.Linq;
using GalraLio.MyGym.Data.RankAchievement;
using GalraLio.MyGym.DataProcessing.CSV;
using Xunit;

namespace MyGym.Tests.Data
{
    // A config table read by the game's parser: rows by their column names, a bad cell refused.
    public class CsvDataTests
    {
        [Fact]
        public void A_table_with_a_bad_row_is_refused_naming_the_row_and_its_good_rows_read()
        {
            // The rank achievements table as the game's parser reads it (AppContext wires Parser).
            const string good = "rank,type,goal,id,reward,parameter\n1,ReachLevel,3,1,5,\n2,ExpandGym,1,4,10,Club\n";
            var parser = new Parser();

            var rows = parser.ParseStringToObjects<RankAchievementTableData>(good);
            var error = Assert.Throws<ParseException>(() => parser.ParseStringToObjects<RankAchievementTableData>(good + "2,EarnCoins,lots,5,10,\n"));

            Assert.Equal(new[] { RankAchievementType.ReachLevel, RankAchievementType.ExpandGym }, rows.Select(row => row.type));
            Assert.Equal("Club", rows[1].parameter);
            Assert.Contains("Row 3, column 'goal'", error.Message);
        }
    }
}
