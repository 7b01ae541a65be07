/*
 * Supplies Rx schedulers: the ReactiveUI task pool for background work and the main-thread
 * scheduler for UI updates.
 */
using System.Reactive.Concurrency;
using ReactiveUI;

namespace VistingDoctor.Domain.Schedulers
{
    public class SchedulerFacade : ISchedulerFacade
    {

        public IScheduler GetIOScheduler()
        {
            return RxApp.TaskpoolScheduler;
        }

        public IScheduler GetMainScheduler()
        {
            return RxApp.MainThreadScheduler;
        }
    }

}
