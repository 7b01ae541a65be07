/*
 * Gives an observer that only writes a blank console line on each event; subclasses override the
 * members they need.
 */
using System;

namespace VistingDoctor.Domain.Schedulers
{
    public class DefaultObserver<T> : IObserver<T>
    {
        public virtual void OnCompleted()
        {
            Console.WriteLine();
        }

        public virtual void OnError(Exception error)
        {
            Console.WriteLine();
        }

        public virtual void OnNext(T value)
        {
            Console.WriteLine();
        }
    }
}
