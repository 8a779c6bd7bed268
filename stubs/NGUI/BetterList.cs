// Stand-in for NGUI's BetterList<T>: a list with a public size.
public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;

    public T this[int i] { get { return buffer[i]; } }

    public void Add(T item)
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, System.Math.Max(8, size * 2));
        buffer[size++] = item;
    }
}
