/*
 * Loads the jobseeker's registration record into bindable fields for a personal-details screen,
 * lets the user edit or clear the home phone, mobile and email, and sends those contact details
 * back through the job seeker service. OnAppearing fills the fields and keeps the fetched record
 * in _jobseekerDetails, which PerformSubmit and ValidateMobileNumber both read, so a submit does
 * nothing until a load has returned a record. PerformSubmit runs Validate first, which checks home
 * phone, then mobile, then email, and stops with an alert at the first failure. An exit link is
 * offered only when a CMS feature flag is on and the record marks the jobseeker as a digital
 * volunteer.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace Employment.Mobile.MIVELIA.XForms.VMs.MyPersonalDetails
{
    public class PageVM : BaseViewModel
    {
        #region private member fields

        /// <summary>
        /// Record from the last load; its EmailId, HomePhoneId and MobilePhoneId are copied into
        /// the update request, and its NotificationOption decides whether a mobile number is
        /// required.
        /// </summary>
        JobseekerRegistrationDetails _jobseekerDetails;

        string _jobSeekerID;
        string _firstName;
        string _surname;
        string _dob;
        string _residentialAddress;
        string _postalAddress;
        string _homeAreaCode;
        string _homePhone;
        string _mobilePhone;
        string _email;
        bool _isPrivateJobseeker;
        bool _isExitServiceVisible;
        /// <summary>
        /// Resolved from ServiceFactory on every access rather than held in a field.
        /// </summary>
        IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        #endregion

        #region bindable commands
        /// <summary>
        /// Each command getter builds a new Command instance every time it is read.
        /// </summary>
        public ICommand OnSubmit => new Command(async () => await PerformSubmit());
        public ICommand OnExit => new Command(PerformExit);
        public ICommand ClearHomePhoneNumberCommand => new Command(OnClearHomePhone);
        public ICommand ClearMobilePhoneNumberCommand => new Command(OnClearMobilePhone);
        public ICommand ClearEmailAddressCommand => new Command(OnClearEmail);
        public ICommand ClearAreaCodeCommand => new Command(OnClearAreaCode);
        #endregion
        #region bindable properties
        public string JobSeekerID
        {
            get
            { return _jobSeekerID; }
            set
            { SetProperty(ref _jobSeekerID, value, nameof(JobSeekerID)); }
        }
        public string FirstName
        {
            get
            { return _firstName; }
            set
            { SetProperty(ref _firstName, value, nameof(FirstName)); }
        }
        public string Surname
        {
            get
            { return _surname; }
            set
            { SetProperty(ref _surname, value, nameof(Surname)); }
        }
        public string DOBString
        {
            get
            { return _dob; }
            set
            { SetProperty(ref _dob, value, nameof(DOBString)); }
        }
        public string ResidentialAddress
        {
            get
            { return _residentialAddress; }
            set
            { SetProperty(ref _residentialAddress, value, nameof(ResidentialAddress)); }
        }
        public string PostalAddress
        {
            get
            { return _postalAddress; }
            set
            { SetProperty(ref _postalAddress, value, nameof(PostalAddress)); }
        }
        /// <summary>
        /// The area code, home phone, mobile and email setters trim surrounding whitespace before
        /// storing, so the ^...$ anchored patterns in the validators never see leading or trailing
        /// spaces; a null value is stored as null.
        /// </summary>
        public string HomeAreaCode
        {
            get
            { return _homeAreaCode; }
            set
            { SetProperty(ref _homeAreaCode, value?.Trim(), nameof(HomeAreaCode)); }
        }
        public string HomePhone
        {
            get
            { return _homePhone; }
            set
            { SetProperty(ref _homePhone, value?.Trim(), nameof(HomePhone)); }
        }
        public string MobilePhone
        {
            get
            { return _mobilePhone; }
            set
            { SetProperty(ref _mobilePhone, value?.Trim(), nameof(MobilePhone)); }
        }
        public string Email
        {
            get
            { return _email; }
            set
            { SetProperty(ref _email, value?.Trim(), nameof(Email)); }
        }

        public bool IsPrivateJobSeeker
        {
            get => _isPrivateJobseeker;
            set => SetProperty(ref _isPrivateJobseeker, value, nameof(IsPrivateJobSeeker));
        }

        public bool IsExitServiceVisible 
        {
            get => _isExitServiceVisible;
            set => SetProperty(ref _isExitServiceVisible, value, nameof(IsExitServiceVisible));
        }
        #endregion 
        #region constructor
        public PageVM()
        {
            // Only the designer previewer gets random sample values; at run time every field stays
            // unset until OnAppearing loads the record.
            if (DesignMode.IsDesignModeEnabled)
            {
                JobSeekerID = Utilities.GenerateNumbers(10);
                FirstName = Utilities.GenerateWords(1);
                Surname = Utilities.GenerateWords(1);
                DateTime dob = Utilities.RandomDateTime();
                DOBString = dob.Date.ToString("dd MMM yyyy");
                ResidentialAddress = Utilities.GenerateNumbers(3) + " " + Utilities.GenerateWords(3) + ", " + Utilities.GenerateWords(2) + " " + Utilities.GenerateNumbers(4);
                PostalAddress = Utilities.GenerateNumbers(3) + " " +Utilities.GenerateWords(3) + ", "+ Utilities.GenerateWords(2) + " " + Utilities.GenerateNumbers(4);
                HomeAreaCode = Utilities.GenerateNumbers(2);
                HomePhone = Utilities.GenerateNumbers(8);
                MobilePhone = "04" + Utilities.GenerateNumbers(8);
                Email = $"{Utilities.GenerateWords(1)}@{Utilities.GenerateWords(1)}.com";
                
            }
        }
        #endregion
        #region base class overrides
        public override async Task OnAppearing()
        {
            // The fetch, the feature-flag lookup and all field assignments run inside the progress
            // dialog's task.
            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Loading data...", async () =>
            {
                _jobseekerDetails = await _jobSeekerService.GetJobSeekerRegistrationDetails();
                // A null record leaves _jobseekerDetails null, so PerformSubmit later returns
                // without doing anything.
                if (_jobseekerDetails == null)
                {
                    _messageService.DisplayAlertMessageDialog("Error", "Could not retrieve data", false);
                    return; 
                }
                JobSeekerID = $"{_jobseekerDetails.JobSeekerId}";
                FirstName = _jobseekerDetails.GivenName;
                Surname = _jobseekerDetails.Surname;
                DOBString = _jobseekerDetails.DateOfBirth.ToString("dd MMM yyyy");
                // The area code is cut to a length of 4, the longest area code
                // ValidateHomePhoneNumber accepts; the mobile is cut to 10, the length of an 04
                // number.
                HomeAreaCode = Utilities.GetSubstring(_jobseekerDetails.HomePhoneAreaCode, 0, 4);
                HomePhone = Utilities.GetSubstring(_jobseekerDetails.HomePhoneNumber, 0, 10);
                MobilePhone = Utilities.GetSubstring(_jobseekerDetails.MobilePhoneNumber, 0, 10);
                Email = _jobseekerDetails.EmailAddress;
                // A JobSeekerType of "C" marks a private jobseeker.
                IsPrivateJobSeeker = _jobseekerDetails.JobSeekerType == "C";

                bool isDigitalVolunteerExitEnabled = await _cmsService.IsFeatureEnabled("DigitalVolunteersExit");
                // Either check on DigitalJobSeekerInfo is enough; when that info is null both ?.
                // comparisons are false and the exit option stays hidden even with the flag on.
                IsExitServiceVisible = isDigitalVolunteerExitEnabled && (_jobseekerDetails.DigitalJobSeekerInfo?.DigitalType == Base.Portable.DigitalType.DigitalVolunteers || _jobseekerDetails.DigitalJobSeekerInfo?.DigitalServiceLevelCode == "DV");

                // Parts are joined with single spaces and null parts become empty, so a missing
                // part leaves a double space, e.g. "1 Main St" with null Address2 and Address3
                // gives "1 Main St   Suburb ...".
                ResidentialAddress = $"{_jobseekerDetails.ResidentialAddress1} {_jobseekerDetails.ResidentialAddress2} {_jobseekerDetails.ResidentialAddress3} {_jobseekerDetails.ResidentialAddressSuburb} {_jobseekerDetails.ResidentialAddressState} {_jobseekerDetails.ResidentialAddressPostCode}";
                PostalAddress = $"{_jobseekerDetails.PostalAddress1} {_jobseekerDetails.PostalAddress2} {_jobseekerDetails.PostalAddress3} {_jobseekerDetails.PostalAddressSuburb} {_jobseekerDetails.PostalAddressState} {_jobseekerDetails.PostalAddressPostCode}";
            });
        }
        #endregion

        public void PerformExit()
        {
            // Opens the volunteer exit screen, whose view model is VolunteerExitVM.
            _navigateToScreen.StartView(new LinkItem("Volunteer Exit", "VolunteerExit"));
        }

        #region public methods
        public async Task PerformSubmit()
        {
            // Without a loaded record there are no phone or email ids to send, so the submit is
            // dropped silently; a failed validation has already shown its own alert.
            if (_jobseekerDetails is null)  return;
            if (!Validate())                return;

            JobseekerContactDetails contactDetails = new JobseekerContactDetails
            {
                EmailAddress =  new JobSeekerEmail
                                {
                                    EmailId = _jobseekerDetails.EmailId,
                                    EmailAddress = Email
                                },
                PhoneNumbers =  new List<JobSeekerPhone>()
                                {
                                    new JobSeekerPhone
                                    {
                                        // The home entry carries the area code separately, while
                                        // the mobile entry has no area code and is tagged "MOBL".
                                        Id = _jobseekerDetails.HomePhoneId,
                                        AreaCode = HomeAreaCode,
                                        Number = HomePhone,
                                        Type = "HOME"
                                    },
                                    new JobSeekerPhone
                                    {
                                        Id = _jobseekerDetails.MobilePhoneId,
                                        Number = MobilePhone,
                                        Type = "MOBL"
                                    }
                                }
            };

            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Updating Data ...",async () =>
            {
                bool updated = await _jobSeekerService.UpdateJobSeekerDetailsAsync(contactDetails);
                // On failure the user sees an alert and Refresh is called; on success no message
                // is shown.
                if (!updated)
                {
                    _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", false);
                    await Refresh();
                }
            });
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits, so only the first failing check runs its alert.
        /// </summary>
        public bool Validate()
        {
            return
                ValidateHomePhoneNumber(HomeAreaCode, HomePhone) &&
                ValidateMobileNumber(MobilePhone) &&
                ValidateEmailAddress(Email);
        }

        /// <summary>
        /// Home phone may be empty, but AreaCode must be numeric, if not empty
        /// </summary>
        /// <param name="areaCode">Area code must be 2 digits or 4 digits for the special case of 6723</param>
        /// <param name="phoneNumber">Home phone number,  must be 8 digits or 10-11 digits incl area code for the special case of 6723</param>
        /// <returns></returns>
        public bool ValidateHomePhoneNumber(string areaCode, string phoneNumber)
        {
            // If AreaCode and HomePhone are both empty, that's fine;
            if (string.IsNullOrEmpty(areaCode) && string.IsNullOrEmpty(phoneNumber))
                return true;

            // If only one of them is given, both are required
            if (string.IsNullOrEmpty(areaCode) || string.IsNullOrEmpty(phoneNumber))
            {
                _messageService.DisplayAlertMessageDialog("Error", "Please enter both area code and home phone number", false);
                return false;
            }

            // AreaCode must be 2 digits only, or 6723
            var regExArea = Regex.Match(areaCode, @"^(\d{2}|6723)$");
            // "02" and "6723" pass; "123" or "2" fail.
            if (!regExArea.Success)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Area code must be 2 digits", false);
                return false;
            }

            // Home Phone must be 8 digits only, or 10/11 for the special case of area code 6723
            var regExPhone = Regex.Match(areaCode + phoneNumber, @"^(\d{10}|6723\d{4,5})$");
            // The check runs on area code plus number joined: "02" + "12345678" gives ten digits
            // and passes, and "6723" + "5678" passes through the 6723 branch; since the area code
            // has already passed, a two-digit code needs exactly an eight-digit number.
            if (!regExPhone.Success)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Phone number must be 8 digits", false);
                return false;
            }

            // Valid Home Phone Number
            return true;
        }

        public bool ValidateMobileNumber(string mobileNumber)
        {
            // MobilePhone may be empty, unless required for mobile messaging (SMS)
            if (string.IsNullOrEmpty(mobileNumber))
            {
                // A NotificationOption of "S" means SMS notifications, which need a mobile number,
                // so an empty mobile is rejected only in that case.
                if (_jobseekerDetails.NotificationOption == "S")
                {
                    _messageService.DisplayAlertMessageDialog("Error", "You must provide a mobile number to receive notifications via SMS", false);
                    return false;
                }
                else
                    // Empty Mobile Number is Valid
                    return true;
            }

            // MobilePhone Must be 10 digits only "04 99 99 99 99", or 11 digits for special case of AreaCode "6723 9982 211"
            var regEx = Regex.Match(mobileNumber, @"^(04\d{8}|6723(5|8)\d{4})$");

            // "0412345678" passes through the first branch; "672351234", which is 6723 then 5 then
            // four digits, passes through the second; "0512345678" fails.
            if (!regEx.Success)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Mobile number must be 10 digits starting with 04", false);
                return false;
            }

            // Valid MobilePhone
            return true;
        }

        public bool ValidateEmailAddress(string emailAddress)
        {
            // Email address is mandatory
            if (string.IsNullOrEmpty(emailAddress) || !emailAddress.Contains("@") || !emailAddress.Contains("."))
            {
                // Only the presence of "@" and "." anywhere is checked, so "a.b@c" passes and
                // "abc" fails.
                _messageService.DisplayAlertMessageDialog("Error", "Please enter a valid email address", false);
                return false;
            }

            // Valid Email
            return true;
        }

        private void OnClearHomePhone()
        {
            // The clear actions store an empty string, which the validators treat the same as
            // null, then log an analytics event tagged with the screen name.
            HomePhone = string.Empty;
            _trackService.TrackEvent("Clear Home Phone", new Dictionary<string, string> { { "screen", "PersonalDetails" } });
        }

        private void OnClearMobilePhone()
        {
            MobilePhone = string.Empty;

            _trackService.TrackEvent("Clear Mobile Phone", new Dictionary<string, string> { { "screen", "PersonalDetails" } });
        }

        private void OnClearEmail()
        {
            Email = string.Empty;
            _trackService.TrackEvent("Clear Email", new Dictionary<string, string> { { "screen", "PersonalDetails" } });
        }

        private void OnClearAreaCode()
        {
            HomeAreaCode = string.Empty;
            _trackService.TrackEvent("Clear Area Code", new Dictionary<string, string> { { "screen", "PersonalDetails" } });
        }

        #endregion
    }
}
