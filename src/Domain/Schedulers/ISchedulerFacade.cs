/*
 * Exposes two Rx schedulers, one from GetIOScheduler and one from GetMainScheduler.
 */
using System.Reactive.Concurrency;

namespace VistingDoctor.Domain.Schedulers
{
    public interface ISchedulerFacade
    {
        IScheduler GetIOScheduler();
        IScheduler GetMainScheduler();
    }
}
