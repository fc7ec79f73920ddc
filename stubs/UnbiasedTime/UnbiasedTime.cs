// Stand-in for the Unbiased Time asset (global UnbiasedTime): the machine's clock.
using System;

public class UnbiasedTime
{
    private static readonly UnbiasedTime _instance = new UnbiasedTime();

    public static UnbiasedTime Instance
    {
        get { return _instance; }
    }

    public DateTime Now()
    {
        return DateTime.Now;
    }
}
