/*
 * Checks that starting the terminal loads the card brands, including brand 28, leaves some brands
 * active and finds the database beside the program.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TRMSimulator.Tests
{
    public class StartupTests
    {
        [Fact]
        public void StartupLoadsShippedFilesAndEftDriverLeavesStart()
        {
            Terminal.Start();

            Assert.Contains(Cards.brands, b => b.id == 28);
            Assert.NotEmpty(Cards.activeBrands);
            Assert.True(File.Exists(Path.Combine(Application.StartupPath, "DB_TRMSimulator.s3db")));
        }
    }
}
