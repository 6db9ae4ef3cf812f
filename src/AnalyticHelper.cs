/*
 * Keeps the latest finish percentage and the one set before it in static fields shared by all
 * callers, until Reset sets both back to zero.
 */
using Core.Analytics;

public static class AnalyticHelper
{
    private static int percentBefore = 0;
    private static int finishPercent = 0;

    public static void SetFinishPercent(int percent)
    {
        //So we can actually check whether we set a previous percentage value
        if(finishPercent > 0)
        {
            // Setting 40 then 70 leaves 40 as the previous value and 70 as current.
            percentBefore = finishPercent;
        }
        finishPercent = percent;
    }

    public static float GetPercentBefore()
    {
        return percentBefore;
    }

    public static float GetFinishPercent()
    {
        return finishPercent;
    }

    public static void Reset()
    {
        finishPercent = 0;
        percentBefore = 0;
    }
}
