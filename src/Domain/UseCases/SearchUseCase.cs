/*
 * Serves the search screens: filtered search, approved doctors and the user's own tasks, each
 * paged and passed to the repository. It also merges the specialities and status lookups into one
 * filter result by pairing their replies.
 */
using System;
using System.Reactive.Linq;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Repository;
using VistingDoctor.Domain.Repository;

namespace VistingDoctor.Domain.UseCases
{
    public class SearchUseCase : UseCase
    {
        private readonly IVDRepository repository;

        public SearchUseCase(IVDRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// The page size is not set here; callers pass it in.
        /// </summary>
        public IObservable<SearchResults> SearchVD(string specializationId, string statusId, int pageNumber, int pageSize)
        {
            return repository.SearchVds(specializationId, statusId, pageNumber, pageSize);
        }

        public IObservable<SearchResults> ApprovedVDs( int pageNumber, int pageSize)
        {
            return repository.GetApprovedVDs(pageNumber, pageSize);
        }
        public IObservable<SearchResults> GetMyTasks(int pageNumber, int pageSize)
        {
            return repository.GetMyTasksRequests(pageNumber, pageSize);
        }

        public IObservable<SearchLookups> GetSearchFilters()
        {
            var specialists = repository.GetSpecialities();
            var status = repository.GetStatus();
            // Zip pairs the first reply from each source; if either completes without a value, no
            // SearchLookups is emitted, and an error from either ends the result.
            return Observable.Zip(specialists, status, ResultSelector);
        }

        /// <summary>
        /// The first Zip argument becomes SpecialistsList and the second StatusList; swapping them
        /// would mislabel the lists, and a null Lookup throws here.
        /// </summary>
        private SearchLookups ResultSelector(Lookup specialists, Lookup status)
        {
            return new SearchLookups
            {
                SpecialistsList = specialists.value,
                StatusList = status.value
            };
        }

    }
}
