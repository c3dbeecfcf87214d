// Stand-in for UnbiasedTime, the outside "cheat-resistant clock" plugin. Here it is the machine
// clock.
using System;

public class UnbiasedTime
{
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now()
    {
        return DateTime.Now;
    }
}
