/*
 * Backs the career profile screens by reading the jobseeker profile from the jobseeker service,
 * sorting or editing its work history, education, skill and licence lists, and saving the whole
 * profile back. Locations and occupations instead go through the career profile service, which
 * stores them as separate lists. Most calls run inside the message service's progress dialog
 * wrapper and report problems through alert dialogs rather than exceptions. Each Update method
 * copies the list, replaces the matching entry or appends one with id -1, saves, re-reads the
 * profile, and for new entries finds the saved copy by its field values to learn the id the server
 * gave it. The Validate methods are separate from the Update methods, so callers run them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.Occupations;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Models.CareerProfile;

namespace Employment.Mobile.MIVELIA.Portable
{
	/// <summary>
	/// Keeps no state of its own between calls: every operation fetches fresh data from the
	/// services.
	/// </summary>
	public class CareerProfileController
	{
		/// <summary>
		/// Social networking site code that picks out the LinkedIn entry among the profile's social
		/// profiles, and is stamped on a new one when it is created.
		/// </summary>
		const string LinkedInCode = "LNKD";
		/// <summary>
		/// Character cap for About Me, also applied to the work history Description in
		/// ValidateWorkHistory.
		/// </summary>
		const int AboutMeMaxLength = 1000;
		const int LinkedInMaxLength = 50;
		/// <summary>
		/// Each read of these properties calls ServiceFactory.Resolve again instead of caching a
		/// reference.
		/// </summary>
		IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
		IAdwService _adwService => ServiceFactory.Resolve<IAdwService>();
		IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();
		ICareerProfileService _careerProfileService => ServiceFactory.Resolve<ICareerProfileService> ();
		IBlueWordService _blueWordService => ServiceFactory.Resolve<IBlueWordService>();

		public CareerProfileController()
		{
		}

		public CareerProfileController(ICareerProfileView view)
		{
		}

		/// <summary>
		/// Returns null, not an empty list, when the profile or its WorkHistory is missing. Entries
		/// with no DateTo sort as DateTime.MaxValue, so open-ended jobs come first. For example,
		/// DateTo values of null, 2020-05-01 and 2018-03-01 order as null, 2020, 2018. Ties fall
		/// back to DateFrom descending (null again first), then to Title.
		/// </summary>
		public async Task<List<WorkHistory>> GetWorkHistory()
		{
			// Assigned only inside the dialog callback, so it is read after the wrapper's await
			// has finished.
			List<WorkHistory> items = null;
			await _messageService.ExecuteTaskWithProgressDialogAsync ("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				if (jobseeker?.WorkHistory != null)
				{
					// Sorted from a copy, so the profile's own WorkHistory collection is never
					// reordered.
					items = new List<WorkHistory>(jobseeker.WorkHistory);
					if (items != null)
						items = items.OrderByDescending(i => i.DateTo.HasValue ? i.DateTo.Value.Date : DateTime.MaxValue.Date).ThenByDescending(j => j.DateFrom.HasValue ? j.DateFrom.Value.Date : DateTime.MaxValue.Date).ThenBy(k => k.Title).ToList();
				}

			});
			
			return items;
		}

		/// <summary>
		/// Returns null when the profile or its EducationHistory is missing; otherwise newest Year
		/// first, with Title breaking ties.
		/// </summary>
		public async Task<List<EducationHistory>> GetEducationHistory()
		{
			List<EducationHistory> items = null;

			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				if (jobseeker?.EducationHistory != null)
				{
					items = new List<EducationHistory>(jobseeker.EducationHistory);
					if (items != null)
						items = items.OrderByDescending(i => i.Year).ThenBy(k => k.Title).ToList();
				}

			});

			return items;
		}

		/// <summary>
		/// Fetches the saved locations first, which shows its own progress dialog. If that fetch
		/// gives null, the method returns false and shows no alert. The checks run in a fixed
		/// order: a missing location, then the cap of 3 saved codes, then a duplicate Code. So when
		/// 3 codes are already saved, the cap message appears even if the new code is a duplicate.
		/// </summary>
		public async Task<bool> ValidateLocation(AdwCode location)
		{
			bool isValid = false;
			var locations = await GetLocations();

			if (locations != null)
			{
				if (location is null)
				{
					_messageService.DisplayAlertMessageDialog("Error", "Location is required", false);
				}
				else if (locations.Count == 3)
				{
					_messageService.DisplayAlertMessageDialog("Error", "You have added the maximum number of locations", false);
				}
				else if (locations.Contains(location.Code))
				{
					_messageService.DisplayAlertMessageDialog("Error", "You have already added the selected location", false);
				}
				else
				{
					isValid = true;
				}
			}
			return isValid;
		}

		/// <summary>
		/// Same pattern as ValidateLocation, with a cap of 10 occupations and duplicates detected
		/// by Code. A null result from GetOccupations gives false with no alert.
		/// </summary>
		public async Task<bool> ValidateOccupation(OccupationSearchResult occupation)
		{
			bool isValid = false;
			var occupations = await GetOccupations();

			if (occupations != null)
			{
				if (occupation == null)
				{
					_messageService.DisplayAlertMessageDialog("Error", "Industry/Specific Occupation is required", false);
				}
				else if (occupations.Count == 10)
				{
					_messageService.DisplayAlertMessageDialog("Error", "You have added the maximum number of occupations", false);
				}
				else if (occupations.Any(o => o.Code == occupation.Code))
				{
					_messageService.DisplayAlertMessageDialog("Error", "You have already added the selected occupation", false);
				}
				else
				{
					isValid = true;
				}
			}
			return isValid;
		}

		/// <summary>
		/// Unlike GetWorkHistory, runs without a progress dialog and returns an empty list when
		/// nothing is available. It uses the same ordering: open-ended entries first, then DateFrom
		/// descending, then Title.
		/// </summary>
		public async Task<List<AvailableWorkHistory>> GetAvailableWorkHistory()
		{
			List<AvailableWorkHistory> items = new List<AvailableWorkHistory>();
			var jobseeker = await _jobSeekerService.GetJobseekerProfile();
			if (jobseeker?.AvailableWorkHistory != null)
			{
				items = new List<AvailableWorkHistory>(jobseeker.AvailableWorkHistory);
				if (items != null)
					items = items.OrderByDescending(i => i.DateTo.HasValue ? i.DateTo.Value.Date : DateTime.MaxValue.Date).ThenByDescending(j => j.DateFrom.HasValue ? j.DateFrom.Value.Date : DateTime.MaxValue.Date).ThenBy(k => k.Title).ToList();
			}
			return items;
		}

		/// <summary>
		/// No progress dialog; returns an empty list when absent, otherwise ordered newest Year
		/// first, then by Title.
		/// </summary>
		public async Task<List<AvailableEducationHistory>> GetAvailableEducationHistory()
		{
			List<AvailableEducationHistory> items = new List<AvailableEducationHistory>();
			var jobseeker = await _jobSeekerService.GetJobseekerProfile();
			if (jobseeker?.AvailableEducationHistory != null)
			{
				items = new List<AvailableEducationHistory>(jobseeker.AvailableEducationHistory);
				if (items != null)
					items = items.OrderByDescending(i => i.Year).ThenBy(k => k.Title).ToList();
			}
			return items;
		}

		/// <summary>
		/// Returns an empty list when there are no licences. The list is sorted by StateCode, then
		/// by the Description of the first related code that the ADW service returns for each
		/// licence's LicenceCode, then by LicenceCode. A licence with no related codes gets a null
		/// description key.
		/// </summary>
		public async Task<List<Licence>> GetLicenses()
		{
			var items = new List<Licence>();

			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				if (jobseeker?.Licences != null)
				{
					items = new List<Licence>(jobseeker.Licences);
					if (items != null)
						items = items.OrderBy(l => l.StateCode).ThenBy(by =>
						{
							// The sort key selector cannot await, so the ADW lookup is forced to
							// run synchronously, blocking inside the sort for each licence.
							var codes = AsyncHelpers.RunSync(() => _adwService.GetRelatedCodes("LITY", by.LicenceCode, false, true, false));
							return codes?.FirstOrDefault()?.Description;
						}).ThenBy(k=>k.LicenceCode).ToList();
				}

			});
			
			return items;

		}

		/// <summary>
		/// IsTopSkill sorts descending, so true comes before false and top skills lead the list;
		/// within each group skills are ordered by Description.
		/// </summary>
		public async Task<List<Skill>> GetSkills()
		{
			List<Skill> items = new List<Skill>();

			await _messageService.ExecuteTaskWithProgressDialogAsync ("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				if (jobseeker?.Skills != null)
				{
					items = new List<Skill>(jobseeker.Skills);
					if (items != null)
						items = items.OrderByDescending(i => i.IsTopSkill).ThenBy(i => i.Description).ToList();
				}

			});
			
			return items;
		}

		/// <summary>
		/// Removes only the first entry whose WorkHistoryId matches, then saves the whole profile
		/// with the shortened list. When nothing matches, nothing is saved.
		/// </summary>
		public async Task DeleteWorkHistory(WorkHistory workHistory)
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				if (jobseeker?.WorkHistory != null)
				{
					var items = new List<WorkHistory>(jobseeker.WorkHistory);
					var i = items.FindIndex(w => w.WorkHistoryId == workHistory.WorkHistoryId);
					if (i > -1)
					{
						items.RemoveAt(i);
						jobseeker.WorkHistory = items;
						await _jobSeekerService.UpdateJobSeekerProfileAsync(jobseeker);
					}
				}
			});
		}

		/// <summary>
		/// Same as DeleteWorkHistory, matched on EducationHistoryId.
		/// </summary>
		public async Task DeleteEducationHistory(EducationHistory educationHistory)
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				if (jobseeker?.EducationHistory != null)
				{                    
					var items = new List<EducationHistory>(jobseeker.EducationHistory);
					var i = items.FindIndex(e => e.EducationHistoryId == educationHistory.EducationHistoryId);
					if (i > -1)
					{
						items.RemoveAt(i);
						jobseeker.EducationHistory = items;
						await _jobSeekerService.UpdateJobSeekerProfileAsync(jobseeker);                        
					}
				}
			});
		}

		/// <summary>
		/// When the id matches an existing entry, that entry is replaced and flagged IsUpdated, and
		/// the caller's object is returned. Otherwise the entry is appended as new, and after
		/// saving the method returns the matching entry from the re-read profile, or null if none
		/// is found. It also returns null when the re-read gives no profile. When the profile or
		/// its list is missing, an alert is shown and the input comes back unchanged.
		/// </summary>
		public async Task<WorkHistory> UpdateWorkHistory(WorkHistory workHistory)
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				if (jobseeker?.WorkHistory != null)
				{
					var items = new List<WorkHistory>(jobseeker.WorkHistory);
					if (items != null)
					{
						var i = items.FindIndex(w => w.WorkHistoryId == workHistory.WorkHistoryId);

						if (i > -1)
						{
							workHistory.IsUpdated = true;
							items[i] = workHistory;
						}
						else
						{
							// The id -1 marks the entry as new for the save, and it is also what
							// the check further down uses to decide whether to look up the
							// server-assigned id.
							workHistory.WorkHistoryId = -1;
							items.Add(workHistory);
						}
						jobseeker.WorkHistory = items;
						await _jobSeekerService.UpdateJobSeekerProfileAsync(jobseeker);

						var refreshedJobSeeker = await _jobSeekerService.GetJobseekerProfile();
						if (refreshedJobSeeker == null)
						{
							workHistory = null;
						}
						else if (workHistory.WorkHistoryId == -1)
						{
							// The server assigns the id, so the new entry is found by matching six
							// content fields. If two saved entries share those values, the first
							// one wins.
							var savedItem = refreshedJobSeeker.WorkHistory?.FirstOrDefault(w => w.Description == workHistory.Description && w.DateFrom == workHistory.DateFrom &&
																						  w.DateTo == workHistory.DateTo && w.EmployerName == workHistory.EmployerName && w.Title == workHistory.Title && w.IndustryCode == workHistory.IndustryCode);

							if (savedItem != null)
							{
								// Copies the server's ids and flags onto the caller's object as
								// well, so a caller still holding the original reference sees the
								// saved ids.
								workHistory.WorkHistoryId = savedItem.WorkHistoryId;
								workHistory.ActivityId = savedItem.ActivityId;
								workHistory.IsUpdated = savedItem.IsUpdated;
								workHistory.ReferralId = savedItem.ReferralId;
							}

							// The returned reference becomes the entry from the refreshed profile,
							// and is null when no match was found, even though the caller's object
							// then keeps id -1.
							workHistory = savedItem;
						}
					}
				}
				else
				{
					_messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", false);
				}

			});

			return workHistory;
		}

		/// <summary>
		/// Mirrors UpdateWorkHistory for education entries, with the same replace-or-append, save,
		/// re-read and lookup-by-content steps.
		/// </summary>
		public async Task<EducationHistory> UpdateEducationHistory(EducationHistory educationHistory)
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				if (jobseeker?.EducationHistory != null)
				{
					var items = new List<EducationHistory>(jobseeker.EducationHistory);
					if (items != null)
					{
						var i = items.FindIndex(e => e.EducationHistoryId == educationHistory.EducationHistoryId);

						if (i > -1)
						{
							educationHistory.IsUpdated = true;
							items[i] = educationHistory;
						}
						else
						{
							educationHistory.EducationHistoryId = -1;
							items.Add(educationHistory);
						}
						jobseeker.EducationHistory = items;
						await _jobSeekerService.UpdateJobSeekerProfileAsync(jobseeker);

						var refreshedJobSeeker = await _jobSeekerService.GetJobseekerProfile();
						if (refreshedJobSeeker == null)
						{
							educationHistory = null;
						}
						else if (educationHistory.EducationHistoryId == -1)
						{
							// New entries are matched on Title, Year, Institution,
							// EducationHistoryTypeCode and Achievements, since the id is only
							// known after saving.
							var savedItem = refreshedJobSeeker.EducationHistory?.FirstOrDefault(e => e.Title == educationHistory.Title && e.Year == educationHistory.Year &&
																						  e.Institution == educationHistory.Institution && e.EducationHistoryTypeCode == educationHistory.EducationHistoryTypeCode && e.Achievements == educationHistory.Achievements);

							if (savedItem != null)
							{
								educationHistory.EducationHistoryId = savedItem.EducationHistoryId;
								educationHistory.ActivityId = savedItem.ActivityId;
								educationHistory.IsUpdated = savedItem.IsUpdated;
							}

							educationHistory = savedItem;
						}
					}
				}
				else
				{
					_messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", false);
				}

			});

			return educationHistory;
		}

		/// <summary>
		/// Same replace-or-append flow as UpdateWorkHistory, with two differences: it sets no
		/// IsUpdated flag, and it keeps a snapshot of the list as it was before the edit.
		/// </summary>
		public async Task<Skill> UpdateSkills(Skill skill)
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				if (jobseeker?.Skills != null)
				{
					var items = new List<Skill>(jobseeker.Skills);
					// Snapshot taken before the edit, used only when the re-read after saving
					// returns no profile.
					var beforeEdit = new List<Skill>(jobseeker.Skills);
					if (items != null)
					{
						var i = items.FindIndex(s => s.Id == skill.Id);
						if (i > -1)
						{
							items[i] = skill;
						}
						else
						{
							skill.Id = -1;
							items.Add(skill);
						}
						jobseeker.Skills = items;
						await _jobSeekerService.UpdateJobSeekerProfileAsync(jobseeker);

						var refreshedJobSeeker = await _jobSeekerService.GetJobseekerProfile();
						if (refreshedJobSeeker == null)
						{
							skill = null;
							// Puts the pre-edit list back on the locally fetched profile object;
							// the save call has already been made at this point.
							jobseeker.Skills = beforeEdit;
						}
						else if (skill.Id == -1)
						{
							// A new skill is identified only by its Description and IsTopSkill, so
							// two skills sharing those values resolve to the first.
							var savedItem = refreshedJobSeeker.Skills?.FirstOrDefault(s => s.Description == skill.Description && s.IsTopSkill == skill.IsTopSkill);
							if (savedItem != null)
							{
								skill.Id = savedItem.Id;
								skill.CreatedBy = savedItem.CreatedBy;
								skill.CreatedOn = savedItem.CreatedOn;
								skill.UpdatedBy = savedItem.UpdatedBy;
								skill.UpdatedOn = savedItem.UpdatedOn;
								skill.IsDeleted = savedItem.IsDeleted;
								skill.Version = savedItem.Version;
							}

							skill = savedItem;
						}
					}
				}
				else
				{
					_messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", false);
				}
			});

			return skill;
		}
		
		/// <summary>
		/// Soft delete: the matching skill stays in the list with IsDeleted set to true, and the
		/// profile is saved even when no Id matched.
		/// </summary>
		public async Task DeleteSkill(Skill skill)
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				var items = new List<Skill>(jobseeker.Skills);
				var i = items.FindIndex(s => s.Id == skill.Id);
				if (i > -1)
				{
					skill.IsDeleted = true;
					items[i] = skill;
				}
				jobseeker.Skills = items;
				await _jobSeekerService.UpdateJobSeekerProfileAsync(jobseeker);
			});
		}

		/// <summary>
		/// Licences have no id; an entry is identified by its StateCode and LicenceCode pair. A
		/// matching pair replaces the existing entry, otherwise the licence is appended. The input
		/// comes back unchanged unless the re-read after saving yields no profile, in which case
		/// the method returns null.
		/// </summary>
		public async Task<Licence> UpdateLicense(Licence licence)
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				if (jobseeker?.Licences != null)
				{
					var items = new List<Licence>(jobseeker.Licences);
					if (items != null)
					{
						var i = items.FindIndex(s => s.StateCode == licence.StateCode && s.LicenceCode == licence.LicenceCode);

						if(i > -1)
						{
							items[i] = licence;
						}
						else
						{
							items.Add(licence);
						}

						jobseeker.Licences = items;
					}

					await _jobSeekerService.UpdateJobSeekerProfileAsync(jobseeker);

					var refreshedJobSeeker = await _jobSeekerService.GetJobseekerProfile();
					if (refreshedJobSeeker == null)
					{
						licence = null;
					}
				}
				else
				{
					_messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", false);
				}
			});

			return licence;
		}

		/// <summary>
		/// Removes the first entry with the same StateCode and LicenceCode pair, then saves the
		/// profile whether or not anything was removed.
		/// </summary>
		public async Task DeleteLicense(Licence license)
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				var items = new List<Licence>(jobseeker.Licences);
				var i = items.FindIndex(s => s.StateCode == license.StateCode && s.LicenceCode == license.LicenceCode);
				if (i > -1)
				{					
					items.Remove(items[i]);
				}
				jobseeker.Licences = items;
				await _jobSeekerService.UpdateJobSeekerProfileAsync(jobseeker);
			});
		}

		/// <summary>
		/// Always returns a MyProfile object, never null. Its fields stay unset when the profile is
		/// missing, with no alert shown. LinkedInPartialProfileUrl comes from the first social
		/// profile with the LinkedIn code, if there is one.
		/// </summary>
		public async Task<MyProfile> GetMyProfileInformation()
		{
			var myProfile = new MyProfile();

			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobseeker = await _jobSeekerService.GetJobseekerProfile();
				if (jobseeker != null)
				{
					myProfile.AboutMe = jobseeker.AboutMe;
					var socialProfiles = new List<SocialProfile>();
					if (jobseeker?.SocialProfiles != null)
					{
						socialProfiles = new List<SocialProfile>(jobseeker.SocialProfiles);

						if (socialProfiles.Any())
						{
							var linkedInProfiles = socialProfiles.FindAll(s => s.SocialNetworkingSiteCode == LinkedInCode);
							if (linkedInProfiles != null && linkedInProfiles.Count > 0)
							{
								var linkedInProfile = linkedInProfiles.FirstOrDefault();
								myProfile.LinkedInPartialProfileUrl = linkedInProfile.PartialProfileUrl;
							}
						}
					}
				}
			});

			return myProfile;
		}

		/// <summary>
		/// The LinkedIn entry is changed through dedicated social profile calls before the profile
		/// itself is saved with the new AboutMe. An existing entry with blank input is deleted, an
		/// existing entry with text is updated, and a missing entry with text is created. A missing
		/// entry with blank input leads to no social profile call.
		/// </summary>
		public async Task UpdateMyProfileInformation(MyProfile myProfile)
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				var jobSeekerProfile = await _jobSeekerService.GetJobseekerProfile();
				if (jobSeekerProfile != null)
				{
					jobSeekerProfile.AboutMe = myProfile.AboutMe;

					var socialProfiles = new List<SocialProfile>();
					if (jobSeekerProfile.SocialProfiles != null)
					{
						socialProfiles = new List<SocialProfile>(jobSeekerProfile.SocialProfiles);
					}

					if (socialProfiles != null)
					{
						var linkedInProfile = socialProfiles.Find(s => s.SocialNetworkingSiteCode == LinkedInCode);

						if (linkedInProfile != null)
						{
							if (string.IsNullOrWhiteSpace(myProfile.LinkedInPartialProfileUrl))
							{
								await _jobSeekerService.DeleteSocialProfileAsync(linkedInProfile.Id);
							}
							else
							{
								linkedInProfile.PartialProfileUrl = myProfile.LinkedInPartialProfileUrl;
								await _jobSeekerService.UpdateSocialProfileAsync(linkedInProfile);
							}
						}
						else if (!string.IsNullOrWhiteSpace(myProfile.LinkedInPartialProfileUrl))
						{
							var socialProfile = new SocialProfile();
							// The id -1 marks a new social profile. The entry is tied to the
							// jobseeker through JobSeekerId and carries the LinkedIn code.
							socialProfile.Id = -1;
							socialProfile.JobSeekerId = jobSeekerProfile.JobseekerId;
							socialProfile.PartialProfileUrl = myProfile.LinkedInPartialProfileUrl;
							socialProfile.SocialNetworkingSiteCode = LinkedInCode;

							await _jobSeekerService.CreateSocialProfileAsync(socialProfile);
						}

						await _jobSeekerService.UpdateJobSeekerProfileAsync(jobSeekerProfile);
					}
				}
				else
				{
					_messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", false);
				}
			});
		}

		/// <summary>
		/// Reads Length on both AboutMe and LinkedInPartialProfileUrl, so both need to be non-null
		/// strings. Checks stop at the first failure: AboutMe longer than 1000, LinkedIn longer
		/// than 50, whitespace in LinkedIn, and then the blue word check on AboutMe only. The
		/// result is true only when that last check returns null or empty.
		/// </summary>
		public async Task<bool> ValidateMyProfileInformation(MyProfile myProfile)
		{
			bool isValid = false;
			if (myProfile.AboutMe.Length > AboutMeMaxLength)
			{
				_messageService.DisplayAlertMessageDialog("Error", string.Format("About Me should not exceed {0} characters", AboutMeMaxLength), false);
			}
			else if(myProfile.LinkedInPartialProfileUrl.Length > LinkedInMaxLength)
			{
				_messageService.DisplayAlertMessageDialog("Error", string.Format("Linked in profile should not exceed {0} characters", LinkedInMaxLength), false);
			}
			else
			{
				bool containsWhiteSpace = false;
				// Uses Char.IsWhiteSpace, so tabs and line breaks count as well as spaces. For
				// example, "jane doe" fails here.
				foreach (char c in myProfile.LinkedInPartialProfileUrl)
				{
					if (Char.IsWhiteSpace(c))
					{
						containsWhiteSpace = true;
						break;
					}
				}
				
				if(containsWhiteSpace)
				{
					_messageService.DisplayAlertMessageDialog("Error", "Profile name cannot contain whitespace characters", false);
				}
				else
				{
					// CheckBlueWords returns the offending text; a null or empty result passes.
					var naughty = await _blueWordService.CheckBlueWords(myProfile.AboutMe);
					isValid = string.IsNullOrEmpty(naughty);
					if (!isValid)
					{
						_messageService.DisplayAlertMessageDialog("Error", GetNaughtyWordErrorMessage(_blueWordService.ErrorMessage, naughty), false);
					}
				}
			}
			return isValid;
		}

		/// <summary>
		/// A Description that is blank or whitespace only fails before any server check runs;
		/// otherwise the blue word result decides.
		/// </summary>
		public async Task<bool> ValidateSkills(Skill skill)
		{
			bool isValid = false;
			if (string.IsNullOrWhiteSpace(skill.Description))
			{
				_messageService.DisplayAlertMessageDialog("Error", "Skill Description is required", false);
			}
			else
			{
				var naughty = await _blueWordService.CheckBlueWords(skill.Description);
				isValid = string.IsNullOrEmpty(naughty);
				if (!isValid)
				{
					_messageService.DisplayAlertMessageDialog("Error", GetNaughtyWordErrorMessage(_blueWordService.ErrorMessage, naughty), false);
				}
			}
			return isValid;
		}

		/// <summary>
		/// Synchronous and local only: it requires non-blank StateCode and LicenceCode, the same
		/// two fields that UpdateLicense and DeleteLicense use as the key.
		/// </summary>
		public bool ValidateLicence(Licence licence)
		{
			bool isValid = false;
			if (string.IsNullOrWhiteSpace(licence.StateCode))
			{
				_messageService.DisplayAlertMessageDialog("Error", "State is required", false);
			}
			else if (string.IsNullOrWhiteSpace(licence.LicenceCode))
			{
				_messageService.DisplayAlertMessageDialog("Error", "Licence Type/Specific Licence is required", false);
			}
			else
			{
				isValid = true;
			}                        

			return isValid;
		}

		/// <summary>
		/// Reports only the first failing rule, in order: Title 1 to 150 characters, DateFrom
		/// present, DateTo not earlier than DateFrom, Employer 1 to 150 characters, IndustryCode
		/// present, Description up to AboutMeMaxLength, then blue word checks on Title,
		/// EmployerName and Description. Each blue word call is awaited only if the earlier checks
		/// passed.
		/// </summary>
		public async Task<bool> ValidateWorkHistory(WorkHistory workHistory)
		{
			bool isValid = false;
			string naughty = string.Empty;
            if(string.IsNullOrWhiteSpace(workHistory.Title))
            {
                _messageService.DisplayAlertMessageDialog("Error", "Job Title is required.", false);
            }
            else if(workHistory.Title.Length > 150)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Job Title should not exceed 150 characters.", false);
            }
            else if(workHistory.DateFrom == null)
            {
                _messageService.DisplayAlertMessageDialog("Error", "From Date is required.", false);
            }
            else if(workHistory.DateTo != null && workHistory.DateFrom!= null && workHistory.DateTo < workHistory.DateFrom)
            {
                _messageService.DisplayAlertMessageDialog("Error", "From Date cannot be greater than To Date", false);
            }
            else if(string.IsNullOrWhiteSpace(workHistory.EmployerName))
            {
                _messageService.DisplayAlertMessageDialog("Error", "Employer is required.", false);
            }
            else if (workHistory.EmployerName.Length > 150)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Employer should not exceed 150 characters.", false);
            }
            else if(string.IsNullOrWhiteSpace(workHistory.IndustryCode))
            {
                _messageService.DisplayAlertMessageDialog("Error", "Industry is required.", false);
            }
            else if(!string.IsNullOrEmpty(workHistory.Description) && workHistory.Description.Length > AboutMeMaxLength)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Description should not exceed 150 characters.", false);
            }
            else if (!string.IsNullOrEmpty(naughty = await _blueWordService.CheckBlueWords(workHistory.Title)))
			{
				_messageService.DisplayAlertMessageDialog("Error", GetNaughtyWordErrorMessage(_blueWordService.ErrorMessage, naughty), false);
			}
			else if (!string.IsNullOrEmpty(naughty = await _blueWordService.CheckBlueWords(workHistory.EmployerName)))
			{
				_messageService.DisplayAlertMessageDialog("Error", GetNaughtyWordErrorMessage(_blueWordService.ErrorMessage, naughty), false);
			}
			else if (!string.IsNullOrEmpty(naughty = await _blueWordService.CheckBlueWords(workHistory.Description)))
			{
				_messageService.DisplayAlertMessageDialog("Error", GetNaughtyWordErrorMessage(_blueWordService.ErrorMessage, naughty), false);
			}
            else
            {
                isValid = true;
            }
            return isValid;
		}
        
		/// <summary>
		/// First failure wins, in order: type code, Title 1 to 50 characters, Institution, a
		/// non-zero Year, Achievements up to 500 characters, then blue word checks on Title,
		/// Institution and Achievements.
		/// </summary>
		public async Task<bool> ValidateEducationHistory(EducationHistory educationHistory)
		{
			bool isValid = false;
			string naughty = string.Empty;
			if (string.IsNullOrWhiteSpace(educationHistory.EducationHistoryTypeCode))
			{
				_messageService.DisplayAlertMessageDialog("Error", "Qualification Type is required.", false);
			}
			else if (string.IsNullOrWhiteSpace(educationHistory.Title))
			{
				_messageService.DisplayAlertMessageDialog("Error", "Qualification Title is required.", false);
			}
			else if (educationHistory.Title.Length > 50)
			{
				_messageService.DisplayAlertMessageDialog("Error", "Qualification Title should not exceed 50 characters.", false);
			}
			else if (string.IsNullOrWhiteSpace(educationHistory.Institution))
			{
				_messageService.DisplayAlertMessageDialog("Error", "Institution is required.", false);
			}
			else if (educationHistory.Year == 0)
			{
				_messageService.DisplayAlertMessageDialog("Error", "Qualification Year is required.", false);
			}
			else if (!string.IsNullOrEmpty(educationHistory.Achievements) && educationHistory.Achievements.Length > 500)
			{
				_messageService.DisplayAlertMessageDialog("Error", "Achievements should not exceed 500 characters.", false);
			}
			else if (!string.IsNullOrEmpty(naughty = await _blueWordService.CheckBlueWords(educationHistory.Title)))
			{
				_messageService.DisplayAlertMessageDialog("Error", GetNaughtyWordErrorMessage(_blueWordService.ErrorMessage, naughty), false);
			}
			else if (!string.IsNullOrEmpty(naughty = await _blueWordService.CheckBlueWords(educationHistory.Institution)))
			{
				_messageService.DisplayAlertMessageDialog("Error", GetNaughtyWordErrorMessage(_blueWordService.ErrorMessage, naughty), false);
			}
			else if (!string.IsNullOrEmpty(naughty = await _blueWordService.CheckBlueWords(educationHistory.Achievements)))
			{
				_messageService.DisplayAlertMessageDialog("Error", GetNaughtyWordErrorMessage(_blueWordService.ErrorMessage, naughty), false);
			}
			else
			{
				isValid = true;
			}
			return isValid;
		}

		/// <summary>
		/// Returns whatever the career profile service gives back, which may be null. Each call
		/// shows its own progress dialog, including calls made from the validators and update
		/// helpers.
		/// </summary>
		public async Task<List<string>> GetLocations()
		{
			List<string> result = null;
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				result = await _careerProfileService.GetLocations();
			});
			return result;
		}

		/// <summary>
		/// After the delete, sets the jobseeker service's DashboardCacheUpdateFor to
		/// JobseekerEffort. Every location and occupation change in this controller does the same.
		/// </summary>
		public async Task DeleteLocation(string code)
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				await _careerProfileService.DeleteLocation(code);
				_jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobseekerEffort;
			});
		}

		/// <summary>
		/// Sends the full list as a replacement, not a single addition, and returns the service's
		/// resulting list of codes.
		/// </summary>
		public async Task<List<string>> ReplaceLocations(List<string> codes)
		{
			List<string> result = null;
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				result = await _careerProfileService.ReplaceLocations(codes);
				_jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobseekerEffort;
			});
			return result;
		}

        /// <summary>
        /// Appends the code and replaces the whole list only when the code is absent. It does not
        /// enforce the limit of 3, which is left to ValidateLocation.
        /// </summary>
        public async Task UpdateLocation(AdwCode location)
        {
            if (location is null)
                return;

            var locations = await GetLocations();
            // When the fetch gives null, null == false is false, so the method does nothing
            // instead of throwing.
            if (locations?.Contains(location.Code) == false)
            {
				locations.Add(location.Code);
                await ReplaceLocations(locations);
            }
        }

		/// <summary>
		/// Returns the service's occupation list unchanged, and it may be null.
		/// </summary>
		public async Task<List<Occupation>> GetOccupations()
		{
			List<Occupation> result = null;
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				result = await _careerProfileService.GetOccupations();
			});
			return result;
		}

		public async Task DeleteOccupation(string code)
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				await _careerProfileService.DeleteOccupation(code);
				_jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobseekerEffort;
			});
		}

		/// <summary>
		/// Replaces the whole occupation list and returns the service's result as strings.
		/// </summary>
		public async Task<List<string>> ReplaceOccupations(List<Occupation> occupations)
		{
			List<string> result = null;
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
			{
				result = await _careerProfileService.ReplaceOccupations(occupations);
				_jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobseekerEffort;
			});
			return result;
		}

		/// <summary>
		/// Maps the search result's Title to the Occupation Description and adds it only when its
		/// Code is not already saved. It does not enforce the limit of 10, which is left to
		/// ValidateOccupation.
		/// </summary>
		public async Task UpdateOccupation(OccupationSearchResult occupation)
        {
            if (occupation != null)
            {
                var occupations = await GetOccupations();
				if (occupations != null && !occupations.Any(o => o.Code == occupation.Code))
				{
					occupations.Add(new Occupation() { Code = occupation.Code, Description = occupation.Title });
					await ReplaceOccupations(occupations);
				}
            }
        }

        /// <summary>
        /// Returns a new selector with fixed display settings on each call.
        /// </summary>
        public OccupationSelector GetOccupationSelector()
        {
            return new OccupationSelector
            {
                DisplayInstructions = true,
                LabelColor = "#555555",
                LabelTextSize = 22,
            };
        }

		/// <summary>
		/// Builds the blue word alert: the service's ErrorMessage, a blank line, then the offending
		/// text. For example, "Not allowed" and "xyz" give "Not allowed", an empty line, then
		/// "xyz".
		/// </summary>
		string GetNaughtyWordErrorMessage(string errorMessage, string naughty)
		{
			return errorMessage + Environment.NewLine + Environment.NewLine + naughty;
		}

		/// <summary>
		/// Builds a new Skill from the listed properties one by one, so setting a property on the
		/// copy leaves the source untouched. Any property not listed keeps its default on the copy.
		/// </summary>
		public Skill CopySkill(Skill source)
		{
			return new Skill
			{
				Id = source.Id,
				CreatedBy = source.CreatedBy,
				CreatedOn = source.CreatedOn,
				Description = source.Description,
				IsDeleted = source.IsDeleted,
				IsTopSkill = source.IsTopSkill,
				UpdatedBy = source.UpdatedBy,
				UpdatedOn = source.UpdatedOn,
				Version = source.Version
			};
		}

		/// <summary>
		/// Property-by-property copy that keeps the ids, including ReferralId, so UpdateWorkHistory
		/// can still match the copy to its saved entry.
		/// </summary>
		public WorkHistory CopyWorkHistory(WorkHistory source)
		{
			return new WorkHistory
			{
				WorkHistoryId = source.WorkHistoryId,
				ActivityId = source.ActivityId,
				DateFrom = source.DateFrom,
				DateTo = source.DateTo,
				Description = source.Description,
				EmployerName = source.EmployerName,
				IndustryCode = source.IndustryCode,
				IsUpdated = source.IsUpdated,
				ReferralId = source.ReferralId,
				Title = source.Title
			};
		}

		/// <summary>
		/// Property-by-property copy that keeps EducationHistoryId, so UpdateEducationHistory can
		/// still match the copy to its saved entry.
		/// </summary>
		public EducationHistory CopyEducationHistory(EducationHistory source)
		{
			return new EducationHistory
			{
				EducationHistoryId = source.EducationHistoryId,
				Achievements = source.Achievements,
				ActivityId = source.ActivityId,
				EducationHistoryTypeCode = source.EducationHistoryTypeCode,
				Institution = source.Institution,
				IsUpdated = source.IsUpdated,
				Title = source.Title,
				Year = source.Year
			};
		}

	}
}
