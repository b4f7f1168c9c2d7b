using System;
using System.Collections.Generic;

/// <summary>
/// Draws random results but keeps the same result from coming up more than maxStreak times in a
/// row: such a draw is made again, at most maxTries times.
/// </summary>
public class RandomMaxStreak<T>
{
    private readonly int _maxStreak;
    private readonly int _maxTries;
    private T _last;
    private int _streak;

    public RandomMaxStreak(int maxStreak, int maxTries = 20)
    {
        _maxStreak = maxStreak;
        _maxTries = maxTries;
    }

    public T Next(Func<T> generator)
    {
        T result = generator();
        for (int i = 0; i < _maxTries && _streak >= _maxStreak && EqualityComparer<T>.Default.Equals(result, _last); i++)
        {
            result = generator();
        }
        _streak = _streak > 0 && EqualityComparer<T>.Default.Equals(result, _last) ? _streak + 1 : 1;
        _last = result;
        return result;
    }

    public void Reset()
    {
        _streak = 0;
        _last = default;
    }
}
