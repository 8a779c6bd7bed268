// Stand-in for NGUI's BetterList<T>: a list with a public size.
using System.Collections.Generic;

public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;

    public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

    public void Add(T item)
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, System.Math.Max(8, size * 2));
        buffer[size++] = item;
    }

    public void Clear() { size = 0; }
    public T[] ToArray() { var copy = new T[size]; System.Array.Copy(buffer, copy, size); return copy; }
    public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; i++) yield return buffer[i]; }
}
