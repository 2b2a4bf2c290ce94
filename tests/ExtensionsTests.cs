using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VelreNor;
using Xunit;

public class ExtensionsTests : World
{
    private enum Sample
    {
        /// <summary>
        /// Two Description attributes on one member: the test expects index 1 to give "second" and
        /// GetEnumDescriptions to use the first one, while Plain, which has none, falls back to its
        /// name.
        /// </summary>
        [Description("first")]
        [Description("second")]
        Described,
        Plain
    }

    /// <summary>
    /// Creates a named object, sets its tag and parents it, so tests can build nested trees in one
    /// expression; the tag defaults to "Untagged".
    /// </summary>
    private static Transform Child(string name, Transform parent, string tag = "Untagged")
    {
        GameObject child = new GameObject(name) { tag = tag };
        child.transform.SetParent(parent);
        return child.transform;
    }

    [Fact]
    public void DescriptionExtensions()
    {
        Assert.Equal("second", Sample.Described.ToDescription(1));
        Assert.Equal("Plain", Sample.Plain.ToDescription());
        Assert.Equal(new[] { "first", "Plain" }, typeof(Sample).GetEnumDescriptions());
    }

    [Fact]
    public void GameObjectExtensions()
    {
        GameObject root = new GameObject("Root");
        Transform sprite = Child("Sprite", root.transform), effect = Child("Effect", sprite, "Finish");
        sprite.position = new Vector3(2, 0);
        sprite.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite("s", new Vector2(2, 2));
        effect.position = new Vector3(-5, 0);
        effect.gameObject.AddComponent<ParticleSystem>();
        // The sprite sits at x 2 with a 2 by 2 sprite, so its bounds start at (1,-1); passing true
        // also counts the particle object at x -5, which moves the minimum to (-5,-1).
        Assert.Equal(new Vector3(1, -1), root.GetBounds().min);
        Assert.Equal(new Vector3(-5, -1), root.GetBounds(true).min);
        // An object with nothing to measure gives a default Bounds.
        Assert.Equal(new Bounds(), new GameObject().GetBounds());

        // The clone keeps the effect child's offset of -7 from the sprite (-5 minus 2), so at
        // (0,3) that child lands at (-7,3).
        GameObject copy = sprite.gameObject.Clone(root, new Vector3(0, 3), Quaternion.identity, Vector3.one);
        Assert.Equal(("Sprite", 2), (copy.name, root.transform.childCount));
        Assert.Equal(new Vector3(0, 3), copy.transform.position);
        Assert.Equal(new Vector3(-7, 3), copy.transform.GetChild(0).position);
        Assert.Same(effect.gameObject, root.FindChildWithTag("Finish"));
        Assert.Null(root.FindChildWithTag("Player"));
        // Two matches, since the clone carries its own copy of the tagged effect.
        Assert.Equal(2, root.FindChildsWithTag("Finish").Length);
    }

    [Fact]
    public void IDictionaryExtensions()
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int> { { "a", 1 } };
        // The stored value comes back for "a"; the missing key "b" gives the supplied default.
        Assert.Equal((1, 5), (dictionary.GetValue("a"), dictionary.GetValue("b", 5)));
    }

    [Fact]
    public void IEnumerableExtensions()
    {
        string[] items = { "bb", "a", "cc", "d" };
        Comparer<string> byLength = Comparer<string>.Create((x, y) => x.Length.CompareTo(y.Length));
        // "bb" and "cc" tie for longest and the first one is kept; with the filter only "a" and
        // "d" compete, and an empty array gives the default.
        Assert.Equal("bb", items.GetBest(byLength));
        Assert.Equal("a", items.GetBest(byLength, item => item.Length == 1));
        Assert.Equal("none", new string[0].GetBest(byLength, "none"));
        Assert.Equal("cc", items.GetFirst(item => item.StartsWith("c")));
        Assert.Equal("x", items.GetFirst(item => item == "z", "x"));
        Assert.Equal(new[] { "a", "d" }, items.GetMatches(item => item.Length == 1));
    }

    [Fact]
    public void IListExtensions()
    {
        List<int> list = Enumerable.Range(0, 20).ToList();
        // Shuffling changes the order but keeps every value, which the sorted comparison checks.
        list.Shuffle();
        Assert.NotEqual(Enumerable.Range(0, 20), list);
        Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(item => item));
        int firstOdd = list.First(item => item % 2 == 1);
        // Only the first odd value is removed, leaving 19 items; with no match the call returns
        // false.
        Assert.True(list.RemoveFirst(item => item % 2 == 1));
        Assert.Equal((19, false), (list.Count, list.Contains(firstOdd)));
        Assert.False(list.RemoveFirst(item => item > 100));
    }

    [Fact]
    public void LinkedListExtensions()
    {
        LinkedList<int> list = new LinkedList<int>(new[] { 2, 4, 5, 6 });
        list.RemoveAll(item => item % 2 == 0);
        Assert.Equal(new[] { 5 }, list);
    }

    [Fact]
    public void ListExtensions()
    {
        List<int> list = new List<int> { 3, 1, 3, 2, 1 };
        // Later repeats are dropped and the first occurrences keep their order.
        list.RemoveDuplicates();
        Assert.Equal(new[] { 3, 1, 2 }, list);
    }

    [Fact]
    public void TransformExtensions()
    {
        Transform turner = new GameObject("Turner").transform;
        Vector3 point = new Vector3(5, 3, 0);
        // Reaching the point needs a 90 degree turn here, so a 60 degree limit stops short and
        // returns false, and the second call covers the remaining 30, returns true and leaves the
        // forward axis along +x.
        Assert.False(turner.TurnTowardsPoint(point, 60));
        Assert.Equal(60f, Quaternion.Angle(Quaternion.identity, turner.rotation), 2);
        Assert.True(turner.TurnTowardsPoint(point, 60));
        Assert.Equal(1f, (turner.rotation * new Vector3(0, 0, 1)).x, 3);
        // A point straight above counts as reached at once, even with a one degree step.
        Assert.True(turner.TurnTowardsPoint(new Vector3(0, 9, 0), 1));

        // The search goes depth first, so the nested child under A is found before the direct
        // child B.
        Transform nested = Child("Nested", Child("A", turner), "Player"), direct = Child("B", turner, "Player");
        Assert.Same(nested, turner.FindChildWithTag("Player"));
        Assert.Equal(new[] { nested, direct }, turner.FindChildsWithTag("Player"));
    }
}
