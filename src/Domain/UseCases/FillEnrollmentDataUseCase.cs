/*
 * Exposes enrollment data submission as a use case by handing the request to the repository. Its
 * base class lets callers register subscriptions for later disposal.
 */
using System;
using VistingDoctor.Data.Entities.Requests;
using VistingDoctor.Data.Repository;
using VistingDoctor.Domain.Repository;

namespace VistingDoctor.Domain.UseCases
{
    public class FillEnrollmentDataUseCase : UseCase
    {
        private readonly IVDRepository vdrepository;

        public FillEnrollmentDataUseCase(IVDRepository  vdrepository)
        {
            this.vdrepository = vdrepository;
        }

        public IObservable<EnrollmentInfoRes> FillEnrollmentData(EnrollmentInfoRequest request)
        {
            // The repository's observable is returned unchanged, so the caller decides when to
            // subscribe and on which scheduler.
            return vdrepository.FillEnrollmentData(request);
        }
    }
}
