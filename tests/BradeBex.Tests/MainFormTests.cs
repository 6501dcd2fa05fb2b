using System;
using System.IO;
using System.Linq;
using Xunit;

namespace BradeBex.Tests
{
    public class MainFormTests : LicenseServerTest
    {
        [Fact]
        public void TheMainWindowOpensAGameAndRunsAChartToTheEnd()
        {
            AppOptions options = new AppOptions();
            StartAsNewInstall(options);
            Assert.True(LicenseManager.IsValid);

            using (MainForm form = new MainForm(options))
            {
                form.OpenGame(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleGame.xml"));
                form.ShowChart(0, 2);

                ISeriesDataModel series = form.Chart.Series.Single();
                Assert.Equal("Cleo calls", series.Name);
                Assert.Equal(21, series.XCount);
            }
        }
    }
}
