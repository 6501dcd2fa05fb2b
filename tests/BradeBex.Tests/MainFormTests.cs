using System;
using System.IO;
using System.Linq;
using Xunit;

namespace BradeBex.Tests
{
    public class MainFormTests : LicenseServerTest
    {
        [Fact]
        public void TheMainWindowChartsEachOpenedGameToTheEnd()
        {
            AppOptions options = new AppOptions();
            StartAsNewInstall(options);
            Assert.True(LicenseManager.IsValid);

            using (MainForm form = new MainForm(options))
            {
                string sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleGame.xml");
                form.OpenGame(sample);
                form.ShowChart(0, 2);

                ISeriesDataModel series = form.Chart.Series.Single();
                Assert.Equal("Cleo calls", series.Name);
                Assert.Equal(21, series.XCount);

                form.ShowChart(1, 1);
                // Kept to show that the chart follows the newly opened game rather than the first
                // one.
                double firstGame = form.Chart.Series.Last().GetY(0, 0);
                string second = Path.GetTempFileName();
                // If this text is no longer in the sample, the copy stays the same and the
                // NotEqual check fails.
                File.WriteAllText(second, File.ReadAllText(sample).Replace("Stack=\"2200\" Hand=\"A9o\"", "Stack=\"6000\" Hand=\"AA\""));
                form.OpenGame(second);
                form.ShowChart(1, 1);
                Assert.NotEqual(firstGame, form.Chart.Series.Last().GetY(0, 0));
                File.Delete(second);
            }
        }
    }
}
