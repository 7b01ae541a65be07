/*
 * Collects the contract, visa, salary and re-entry details of an enrollment and sends them through
 * FillEnrollmentDataUseCase. Navigation supplies the doctor id and the practitioner type, and type
 * "3" turns on the visa and re-entry fields. Each date picker command stores the chosen DateTime
 * and a display string in the language-dependent format, then clears that field's error. Submit
 * runs IsValid, which sets the error flags and messages. Only when all flags are clear does it
 * build the request with fixed dd/MM/yyyy dates, run the use case on the IO scheduler and handle
 * the result on the main scheduler before going back.
 */
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Linq;
using VistingDoctor.Data.Entities;
using VistingDoctor.Data.Entities.Requests;
using VistingDoctor.Domain.Schedulers;
using VistingDoctor.Domain.UseCases;

namespace VistingDoctor.UI.ViewModels
{
    /// <summary>
    /// Each date field is held twice: a DateTime used for comparisons and for the request, and a
    /// display string. IsValid reads a null display string as "not yet picked".
    /// </summary>
    public class FillEnrollmentDataPageViewModel : BaseVDViewModel
    {
        #region INITIALIZATION


        public DelegateCommand SelectWorkStartDateCommand { get; set; }
        public DelegateCommand SelectContractEndDateCommand { get; set; }
        public DelegateCommand SelectVisaStartDateCommand { get; set; }
        public DelegateCommand SelectVisaEndDateCommand { get; set; }
        /// <summary>
        /// These four commands expect a boxed DateTime, and the handlers unbox it directly, so any
        /// other value, null included, throws.
        /// </summary>
        public DelegateCommand<object> ContractStartDateSelectedCommand { get; set; }
        public DelegateCommand<object> ContractEndDateSelectedCommand { get; set; }
        public DelegateCommand<object> VisaStartDateSelectedCommand { get; set; }
        public DelegateCommand<object> VisaEndDateSelectedCommand { get; set; }
        /// <summary>
        /// Only clears the re-entry error and does not read the selection; the chosen index arrives
        /// through ReEntriesCountSelectedIndex.
        /// </summary>
        public DelegateCommand ReentriesSelectedCommand { get; set; }
        public DelegateCommand<object> SalaryTextCommand { get; set; }
        public DelegateCommand SubmitCommand { get; set; }


        public List<string> ReEntriesCountItems { get; set; }
        /// <summary>
        /// Starts at -1 in Init, meaning no choice. It is a plain property, so setting it from code
        /// raises no change notification.
        /// </summary>
        public int ReEntriesCountSelectedIndex { get; set; }


        private readonly FillEnrollmentDataUseCase fillEnrollmentDataUseCase;
        private readonly ISchedulerFacade iSchedulerFacade;

        /// <summary>
        /// Navigation parameter keys read by OnNavigatedTo; PRACTITIONER_TYPE is only looked at
        /// when DOCTOR_ID is also present.
        /// </summary>
        public static readonly string DOCTOR_ID = "DOCTOR_ID";
        public static readonly string PRACTITIONER_TYPE = "PRACTITIONER_TYPE";
        #endregion


        #region properties

        /// <summary>
        /// Set once in Init to the date part of the current local time and never refreshed
        /// afterwards.
        /// </summary>
        private DateTime _todayDateTime;

        public DateTime TodayDateTime
        {
            get { return _todayDateTime; }
            set { SetProperty(ref _todayDateTime, value); }
        }

        private string _workStartDate;
        public string WorkStartDate
        {
            get { return _workStartDate; }
            set { SetProperty(ref _workStartDate, value); }
        }

        private DateTime _workStartDateTime;
        public DateTime WorkStartDateTime
        {
            get { return _workStartDateTime; }
            set { SetProperty(ref _workStartDateTime, value); }
        }

        private string _contractEndDate;
        public string ContractEndDate
        {
            get { return _contractEndDate; }
            set { SetProperty(ref _contractEndDate, value); }
        }

        private  DateTime _contractEndDateTime;
        public DateTime ContractEndDateTime
        {
            get { return _contractEndDateTime; }
            set { SetProperty(ref _contractEndDateTime, value); }
        }

        private string _visaStartDate;
        public string VisaStartDate
        {
            get { return _visaStartDate; }
            set { SetProperty(ref _visaStartDate, value); }
        }

        private  DateTime _visaStartDateTime;
        public DateTime VisaStartDateTime
        {
            get { return _visaStartDateTime; }
            set { SetProperty(ref _visaStartDateTime, value); }
        }

        private string _visaEndDate;
        public string VisaEndDate
        {
            get { return _visaEndDate; }
            set { SetProperty(ref _visaEndDate, value); }
        }

        private DateTime _visaEndDateTime;
        public DateTime VisaEndDateTime
        {
            get { return _visaEndDateTime; }
            set { SetProperty(ref _visaEndDateTime, value); }
        }

        private string _salary;
        public string Salary
        {
            get { return _salary; }
            set { SetProperty(ref _salary, value); }
        }

        /// <summary>
        /// IsValid, SalaryChanged and Submit all read this value rather than Salary.
        /// </summary>
        private string _SalaryFinal;
        public string SalaryFinal
        {
            get { return _SalaryFinal; }
            set { SetProperty(ref _SalaryFinal, value); }
        }

        private string _notes;
        public string Notes
        {
            get { return _notes; }
            set { SetProperty(ref _notes, value); }
        }

        private string _ReEntriesCountSelectedItem;
        public string ReEntriesCountSelectedItem
        {
            get { return _ReEntriesCountSelectedItem; }
            set { SetProperty(ref _ReEntriesCountSelectedItem, value); }
        }

        /// <summary>
        /// True only when the PRACTITIONER_TYPE parameter is the string "3". It switches on the
        /// visa and re-entry checks in IsValid and the visa dates in the request.
        /// </summary>
        private bool _IsExternalPractitioner;
        public bool IsExternalPractitioner
        {
            get { return _IsExternalPractitioner; }
            set { SetProperty(ref _IsExternalPractitioner, value); }
        }

        //error messages

        private string _contractStartErrorMsg;
        public string ContractStartErrorMsg
        {
            get { return _contractStartErrorMsg; }
            set { SetProperty(ref _contractStartErrorMsg, value); }
        }

        private bool _contractStartHasError;
        public bool ContractStartHasError
        {
            get { return _contractStartHasError; }
            set { SetProperty(ref _contractStartHasError, value); }
        }

        private string _contractEndErrorMsg;
        public string ContractEndErrorMsg
        {
            get { return _contractEndErrorMsg; }
            set { SetProperty(ref _contractEndErrorMsg, value); }
        }

        private bool _contractEndHasError;
        public bool ContractEndHasError
        {
            get { return _contractEndHasError; }
            set { SetProperty(ref _contractEndHasError, value); }
        }

        private string _visaStartErrorMsg;
        public string VisaStartErrorMsg
        {
            get { return _visaStartErrorMsg; }
            set { SetProperty(ref _visaStartErrorMsg, value); }
        }

        private bool _visaStartHasError;
        public bool VisaStartHasError
        {
            get { return _visaStartHasError; }
            set { SetProperty(ref _visaStartHasError, value); }
        }

        private string _visaEndErrorMsg;
        public string VisaEndErrorMsg
        {
            get { return _visaEndErrorMsg; }
            set { SetProperty(ref _visaEndErrorMsg, value); }
        }

        private bool _visaEndHasError;
        public bool VisaEndHasError
        {
            get { return _visaEndHasError; }
            set { SetProperty(ref _visaEndHasError, value); }
        }

        private string _salaryErrorMsg;
        public string SalaryErrorMsg
        {
            get { return _salaryErrorMsg; }
            set { SetProperty(ref _salaryErrorMsg, value); }
        }

        private bool _salaryHasError;
        public bool SalaryHasError
        {
            get { return _salaryHasError; }
            set { SetProperty(ref _salaryHasError, value); }
        }

        private string _reentriesCountErrorMsg;
        public string ReentriesCountErrorMsg
        {
            get { return _reentriesCountErrorMsg; }
            set { SetProperty(ref _reentriesCountErrorMsg, value); }
        }

        private bool _reentriesCountHasError;
        public bool ReentriesCountHasError
        {
            get { return _reentriesCountHasError; }
            set { SetProperty(ref _reentriesCountHasError, value); }
        }

        private bool _NotesHasError;
        public bool NotesHasError
        {
            get { return _NotesHasError; }
            set { SetProperty(ref _NotesHasError, value); }
        }


        #endregion

        /// <summary>
        /// Stays null when navigation lacks DOCTOR_ID, and the request then carries a null Id.
        /// </summary>
        private string doctorId;
        private string DateFormat;
        
        /// <summary>
        /// These patterns are for display only: Arabic puts the year first, the others the day
        /// first. For the fifth day of the third month, English shows 05/03/ followed by the year,
        /// and Arabic shows the year followed by /03/05. The request always uses DateFormatEN.
        /// </summary>
        private string DateFormatAR = "yyyy/MM/dd";
        private string DateFormatEN = "dd/MM/yyyy";

        /// <summary>
        /// Every date is formatted with this fixed en-GB culture, so the calendar and the '/'
        /// separator come from it rather than from the device's current culture.
        /// </summary>
        private CultureInfo locale;

        public FillEnrollmentDataPageViewModel(
            INavigationService navigationService, 
            ISchedulerFacade iSchedulerFacade, 
            FillEnrollmentDataUseCase fillEnrollmentDataUseCase)
            : base(navigationService)
        {
            this.fillEnrollmentDataUseCase = fillEnrollmentDataUseCase;
            this.iSchedulerFacade = iSchedulerFacade;
            // Chosen once at construction and not updated anywhere here, so later strings keep
            // this format after a language change.
            DateFormat = Resx.Language.IsArabic() ? DateFormatAR : DateFormatEN;

            locale = new CultureInfo("en-GB");

            ContractStartDateSelectedCommand = new DelegateCommand<object>(ContractStartDateChanged);
            ContractEndDateSelectedCommand = new DelegateCommand<object>(ContractEndDateChanged);
            VisaStartDateSelectedCommand = new DelegateCommand<object>(VisaStartDateChanged);
            VisaEndDateSelectedCommand = new DelegateCommand<object>(VisaEndDateChanged);
            ReentriesSelectedCommand = new DelegateCommand(()=>
            {
                ReentriesCountHasError = false;
            });
            SalaryTextCommand = new DelegateCommand<object>(SalaryChanged);
            SubmitCommand = new DelegateCommand(Submit);

            Init();
        }


        /// <summary>
        /// Runs as the salary text changes and clears the error once there is any text; it reads
        /// SalaryFinal and will throw if that is still null.
        /// </summary>
        private void SalaryChanged(object val)
        {
            if (SalaryFinal.Length > 0)
            {
                SalaryHasError = false;
            }
            else
            {
                SalaryHasError = true;
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Inside this branch the practitioner counts as external only when PRACTITIONER_TYPE
            // equals "3"; any other value leaves the visa and re-entry checks off.
            if (parameters.ContainsKey(DOCTOR_ID))
            {
                doctorId = parameters.GetValue<string>(DOCTOR_ID);
                IsExternalPractitioner = parameters.GetValue<string>(PRACTITIONER_TYPE) == "3";
            }
        }

        private void Init()
        {
            ReEntriesCountSelectedIndex = -1;

            TodayDateTime = DateTime.Today;

            // The order of the two labels fixes what the index means: Submit treats index 0 as
            // single entry, so this list and that check must stay in step.
            ReEntriesCountItems = new List<string>
            {
                Resx.AppResources.one_visit,
                Resx.AppResources.multi_visit
            };
        }

        private void ContractStartDateChanged(object date) 
        {
            // Contract start is stored in the WorkStart fields. The string uses the current
            // DateFormat with the fixed en-GB culture, and the error clears because a date now
            // exists; the order against the end date is checked only in IsValid.
            WorkStartDateTime = (DateTime) date;
            WorkStartDate = WorkStartDateTime.ToString(DateFormat, locale);
            ContractStartHasError = false;
        }
        private void ContractEndDateChanged(object date)
        {
            // Same steps as for the contract start, applied to the contract end fields.
            ContractEndDateTime = (DateTime)date;
            ContractEndDate = ContractEndDateTime.ToString(DateFormat, locale);
            ContractEndHasError = false;
        }
        private void VisaStartDateChanged(object date)
        {
            // Same steps again for the visa start; these fields only count in IsValid for external
            // practitioners.
            VisaStartDateTime = (DateTime)date;
            VisaStartDate = VisaStartDateTime.ToString(DateFormat, locale);
            VisaStartHasError = false;
        }
        private void VisaEndDateChanged(object date)
        {
            // Same steps for the visa end, which IsValid compares against both the visa start and
            // the contract start.
            VisaEndDateTime = (DateTime)date;
            VisaEndDate = VisaEndDateTime.ToString(DateFormat, locale);
            VisaEndHasError = false;
        }
        

        private void Submit()
        {
            if (IsValid())
            {
                EnrollmentInfoRequest request = new EnrollmentInfoRequest();

                // The duration is always sent as "0"; only the two dates describe the contract
                // length in this request.
                request.ContractDurationInDays = "0";

                // Always dd/MM/yyyy with en-GB, whatever the display format, so the request does
                // not depend on the app language.
                request.ContractStartDate = WorkStartDateTime.ToString(DateFormatEN, locale);
                request.ContractEndDate = ContractEndDateTime.ToString(DateFormatEN, locale);
                // Visa dates are sent only for external practitioners; otherwise they are null
                // even if dates were picked earlier.
                request.VisaEndDate = IsExternalPractitioner ? VisaEndDateTime.ToString(DateFormatEN, locale) : null;
                request.VisaStartDate = IsExternalPractitioner ? VisaStartDateTime.ToString(DateFormatEN, locale) : null;

                request.Id = doctorId;
                request.Notes = Notes;
                // Goes through double first, so "1500.5" becomes "1500.5"; the parse uses the
                // current culture, as IsValid's check does.
                request.Salary = Convert.ToDecimal(Convert.ToDouble(SalaryFinal)).ToString();
                // Index 1 gives false. IsValid only requires an index of 0 or more for external
                // practitioners, so for others an unset -1 also gives false.
                request.VisaIsSingleEntry = ReEntriesCountSelectedIndex == 0;

                // Both EnrollSuccess and EnrollFailure hide this dialog again.
                ShowLoadingDialog();
                // The use case runs on the IO scheduler, and its result or error is delivered on
                // the main scheduler, where the dialog, toast and navigation calls run.
                subscription = fillEnrollmentDataUseCase.FillEnrollmentData(request)
                    .SubscribeOn(iSchedulerFacade.GetIOScheduler())
                    .ObserveOn(iSchedulerFacade.GetMainScheduler())
                    .Subscribe(EnrollSuccess, EnrollFailure);
            }
        }

        /// <summary>
        /// Hides the dialog before passing the exception to the base HandleFailure.
        /// </summary>
        private void EnrollFailure(Exception ex)
        {
            HideLoadingDialog();
            HandleFailure(ex);
        }

        /// <summary>
        /// REFRESH is set before GoBack, so the flag is already true when navigation leaves this
        /// page.
        /// </summary>
        private void EnrollSuccess(EnrollmentInfoRes x)
        {
            HideLoadingDialog();
            ShowToast(x.successMessage);
            VDDetailsPageViewModel.REFRESH = true;
            GoBack();
        }

        /// <summary>
        /// Checks every field instead of stopping at the first failure, so all failing fields show
        /// their messages together. The order matters: the later visa-end comparison can overwrite
        /// the contract start flag set earlier. It returns true only when all seven flags,
        /// NotesHasError included, are false.
        /// </summary>
        private bool IsValid()
        {
            // In this class only ContractStartDateChanged sets this string, so null means the
            // picker was never used.
            if (WorkStartDate == null)
            {
                ContractStartErrorMsg = Resx.AppResources.enter_contract_startdate;
                ContractStartHasError = true;
            }
            else
            {
                ContractStartHasError = false;
            }

            if (ContractEndDate == null)
            {
                ContractEndErrorMsg = Resx.AppResources.enter_contract_enddate;
                ContractEndHasError = true;
            }
            else
            {
                ContractEndHasError = false;
            }


            if (!ContractEndHasError && !ContractStartHasError)
            {
                // An end equal to or earlier than the start fails; for example, a start and end on
                // the same day set the end error.
                if (ContractEndDateTime.CompareTo(WorkStartDateTime) <=0 || WorkStartDateTime.CompareTo(ContractEndDateTime) == 0 )
                {
                    ContractEndErrorMsg = Resx.AppResources.contract_start_before_end;
                    ContractEndHasError = true;
                }
                else {
                    ContractEndHasError = false;
                }
            }


            // For other practitioners, the else branch clears the visa and re-entry flags so that
            // earlier errors on those fields cannot block submit.
            if (IsExternalPractitioner) { 
                if (VisaStartDate == null)
                {
                    VisaStartErrorMsg = Resx.AppResources.enter_visa_startdate;
                    VisaStartHasError = true;
                }
                else
                {
                    VisaStartHasError = false;
                }

                if (VisaEndDate == null)
                {
                    VisaEndErrorMsg = Resx.AppResources.enter_visa_enddate;
                    VisaEndHasError = true;
                }
                else
                {
                    VisaEndHasError = false;
                }

                if (!VisaStartHasError && !VisaEndHasError)
                {
                    // The same rule as the contract dates: the visa end must fall strictly after
                    // the visa start.
                    if (VisaEndDateTime.CompareTo(VisaStartDateTime) <= 0 || VisaStartDateTime.CompareTo(VisaEndDateTime) == 0)
                    {
                        VisaEndErrorMsg = Resx.AppResources.visa_start_before_end;
                        VisaEndHasError = true;
                    }
                    else
                    {
                        VisaEndHasError = false;
                    }
                }

                // A value of -1, left from Init, means nothing was chosen.
                if (ReEntriesCountSelectedIndex < 0)
                {
                    ReentriesCountErrorMsg = Resx.AppResources.select_value;
                    ReentriesCountHasError = true;
                }
                else
                {
                    ReentriesCountHasError = false;
                }

                // This can set the contract start error again: a contract start later than the
                // visa end fails, while a start on the visa end date itself passes.
                if (!ContractStartHasError && !VisaEndHasError)
                {
                    if (WorkStartDateTime.CompareTo(VisaEndDateTime) > 0)
                    {
                        ContractStartErrorMsg = Resx.AppResources.visa_start_before_work;
                        ContractStartHasError = true;
                    }
                    else
                    {
                        ContractStartHasError = false;
                    }
                }

            } else {
                VisaStartHasError = false;
                VisaEndHasError = false;
                ReentriesCountHasError = false;
            }

            // Null, empty or unparsable text fails, and Submit converts this same string later.
            if (!decimal.TryParse(SalaryFinal, out _))
            {
                SalaryErrorMsg = Resx.AppResources.enter_salary;
                SalaryHasError = true;
            }
            else
            {
                SalaryHasError = false;
            }

            bool isValid = !ContractStartHasError &&
                !ContractEndHasError &&
                !VisaStartHasError &&
                !VisaEndHasError &&
                !SalaryHasError &&
                !ReentriesCountHasError &&
                !NotesHasError;

            // One toast covers all failures; the per-field messages come from the error properties
            // set above.
            if (!isValid)
            {
                ShowToast(Resx.AppResources.fill_all_fields);
            }

            return isValid;
        }
    }
}
