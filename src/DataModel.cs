using System.Drawing;

namespace BradeBex
{
    public enum SeriesType
    {
        Line,
        Spline,
        SplineArea,
        AreaRange
    }

    /// <summary>
    /// What a chart shows for a game. ComputeData(key) computes one step for the action node
    /// named by key and returns the percent done, or -1; GetChartSeriesDataModels(key) then
    /// gives the series to draw.
    /// </summary>
    public interface IDataModel
    {
        string Title { get; }
        string ToolTip { get; }
        Game Game { get; set; }
        bool UsesPlayerActions { get; }
        string XAxisLabel { get; }
        string YAxisLabel { get; }
        double XAxisMin { get; }
        double XAxisMax { get; }
        void ResetData();
        int ComputeData(string key);
        ISeriesDataModel[] GetChartSeriesDataModels(string key);
    }

    /// <summary>
    /// One series of a chart: XCount points, each with one y value, or two (lower, upper) for an
    /// AreaRange.
    /// </summary>
    public interface ISeriesDataModel
    {
        string Name { get; }
        int XCount { get; }
        SeriesType SeriesType { get; }
        Color SeriesColor { get; }
        bool ShowDataPoints { get; }
        bool IsEmpty(int xIndex);
        double GetX(int xIndex);
        double GetY(int xIndex, int yIndex);
        string GetToolTip(int xIndex, int yIndex);
        string GetToolTip(double xValue, double[] yValues);
    }
}
