/*
 * Gives use cases a shared CompositeDisposable where callers register subscriptions, so that one
 * dispose call tears them all down.
 */
using System;
using System.Reactive.Disposables;

namespace VistingDoctor.Domain.UseCases
{
    public  abstract class UseCase
    {
        private readonly CompositeDisposable disposables;

        protected UseCase()
        {
            disposables = new CompositeDisposable();
        }

        /// <summary>
        /// After disposal the composite stays disposed, so any later AddDisposable disposes its
        /// argument at once rather than holding it.
        /// </summary>
        public void dispose()
        {
            if (!disposables.IsDisposed)
            {
                disposables.Dispose();
            }
        }

        public void AddDisposable(IDisposable disposable)
        {
            disposables.Add(disposable);
        }

    }
}
