/*
 * Edits one skill of a career profile: its description and a top-skill flag. Init decides adding
 * mode from an empty description and loads the model into the bindable fields. SaveChanges
 * validates and stores an edited copy of the model, then reloads from the skill the controller
 * returns. Delete removes the record after confirmation, and both adds and deletes are announced
 * through MessagingCenter, keyed on the class name.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile
{
	public class SkillVM : CareerProfileItemVM
	{
		private string _description;

		private bool _isTopSkill;

		private Skill Skill { get; set; }

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				SetProperty(ref _description, value, "Description");
			}
		}

		public bool IsTopSkill
		{
			get
			{
				return _isTopSkill;
			}
			set
			{
				if (SetProperty(ref _isTopSkill, value, "IsTopSkill"))
				{
					OnPropertyChanged("TopSkillText");
				}
			}
		}

		public string TopSkillText
		{
			get
			{
				if (!IsTopSkill)
				{
					return string.Empty;
				}
				return "Top Skill";
			}
		}

		public ICommand ClearSkillCommand => new Command(ClearSkill);

		public SkillVM()
		{
		}

		public SkillVM(Skill skill)
		{
			Skill = skill;
		}

		public override async Task Init()
		{
			// No description, or no Skill, means a new skill, which opens straight in edit mode.
			IsEditing = _isAdding = string.IsNullOrEmpty(Skill?.Description);
			await LoadChanges();
		}

		protected override async Task LoadChanges()
		{
			if (Skill != null)
			{
				await base.LoadChanges();
				Description = Skill.Description;
				IsTopSkill = Skill.IsTopSkill;
			}
		}

		protected override bool IsChanged()
		{
			if (!(Skill.Description != Description))
			{
				return Skill.IsTopSkill != IsTopSkill;
			}
			return true;
		}

		protected override async Task<bool> SaveChanges()
		{
			if (Skill == null || (!IsChanged() && !_isAdding))
			{
				return true;
			}
			// Edits go into a copy, so the wrapped Skill keeps its stored values until the
			// controller returns a saved one; a new skill's copy gets Id -1.
			Skill skillCopy = _careerProfileController.CopySkill(Skill);
			skillCopy.Description = Description?.Trim();
			skillCopy.IsTopSkill = IsTopSkill;
			if (_isAdding)
			{
				skillCopy.Id = -1;
			}
			Skill skillBackup = _careerProfileController.CopySkill(Skill);
			if (await _careerProfileController.ValidateSkills(skillCopy))
			{
				Skill savedSkill = await _careerProfileController.UpdateSkills(skillCopy);
				if (savedSkill != null)
				{
					// The returned skill replaces the model and the fields reload from it; for a
					// new skill the screen goes back and adding mode ends.
					Skill = savedSkill;
					_messageService.DisplayPopupMessage("Saved");
					await LoadChanges();
					if (_isAdding)
					{
						_navigateToScreen.GoBack();
						_isAdding = false;
						MessagingCenter.Send(this, "CareerProfile.OnAdd." + typeof(SkillVM).Name);
					}
				}
				else
				{
					// When storing returns no skill, an existing skill's fields are reset from the
					// backup and false is returned.
					if (!_isAdding)
					{
						Skill = skillBackup;
						await LoadChanges();
					}
					return false;
				}
				return true;
			}
			return false;
		}

		internal override async Task<bool> Delete()
		{
			if (await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you want to delete this skill record?", "Yes", "No"))
			{
				await _careerProfileController.DeleteSkill(Skill);
				MessagingCenter.Send(this, "CareerProfile.OnDelete." + typeof(SkillVM).Name);
				return true;
			}
			return false;
		}

		internal void ClearSkill()
		{
			Description = string.Empty;
		}
	}
}
