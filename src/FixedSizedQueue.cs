/*
 * A queue whose Enqueue drops the oldest items until at most Size remain. Because Enqueue is
 * hidden rather than overridden, the trimming only happens through this type.
 */
using System.Collections.Generic;

public class FixedSizedQueue<T> : Queue<T> {
    public int Size { get; private set; }
    private readonly object syncObject = new object();

    public FixedSizedQueue(int size) {
        Size = size;
    }

    public new void Enqueue(T obj) {
        base.Enqueue(obj);
        lock (syncObject) {
            while (base.Count > Size) { base.Dequeue(); }
        }
    }
}
