using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A deck: Draw takes entries without replacement (the discard pile is shuffled back in when the
/// draw pile runs out); released entries have left the deck for good.
/// </summary>
public class RandomSequence<T>
{
    private readonly List<T> _drawPile;
    private readonly List<T> _discardPile = new List<T>();
    private readonly List<T> _released = new List<T>();

    public RandomSequence(IEnumerable<T> items)
    {
        _drawPile = items.ToList();
        _drawPile.Shuffle();
    }

    public int Count => _drawPile.Count + _discardPile.Count;

    public T Draw()
    {
        if (_drawPile.Count == 0)
        {
            _drawPile.AddRange(_discardPile);
            _discardPile.Clear();
            _drawPile.Shuffle();
        }
        if (_drawPile.Count == 0)
        {
            return default;
        }
        var top = _drawPile[0];
        _drawPile.RemoveAt(0);
        return top;
    }

    public void Discard(T entry)
    {
        _discardPile.Add(entry);
    }

    public T FindAndTake(Func<T, bool> predicate)
    {
        int index = _drawPile.FindIndex(e => predicate(e));
        if (index < 0)
        {
            return default;
        }
        var entry = _drawPile[index];
        _drawPile.RemoveAt(index);
        return entry;
    }

    public void MoveToRelease(Func<T, bool> predicate)
    {
        _released.AddRange(_drawPile.Where(predicate).Concat(_discardPile.Where(predicate)));
        _drawPile.RemoveAll(e => predicate(e));
        _discardPile.RemoveAll(e => predicate(e));
    }

    public IEnumerable<T> GetReleasedEntries()
    {
        return _released;
    }

    /// <summary>
    /// Puts the matching entries on top of the draw pile, so they are drawn first.
    /// </summary>
    public void MoveToTop(Func<T, bool> predicate, bool shuffle)
    {
        var top = _drawPile.Where(predicate).ToList();
        _drawPile.RemoveAll(e => predicate(e));
        if (shuffle)
        {
            top.Shuffle();
        }
        _drawPile.InsertRange(0, top);
    }
}
