// Stand-in for the analytics SDK bridge (Analysis, Gender): prints each event as one line.
using System;

public enum Gender
{
    Male,
    Female
}

public static class Analysis
{
    public static void Register(string user, Gender gender)
    {
        Console.WriteLine("Analysis: Register user=" + user + " gender=" + gender);
    }

    public static void Login(string user)
    {
        Console.WriteLine("Analysis: Login user=" + user);
    }

    public static void Upgrade(string user, int level)
    {
        Console.WriteLine("Analysis: Upgrade user=" + user + " level=" + level);
    }

    public static void Ad(int count)
    {
        Console.WriteLine("Analysis: Ad count=" + count);
    }

    public static void XianYuan(int count)
    {
        Console.WriteLine("Analysis: XianYuan count=" + count);
    }
}
