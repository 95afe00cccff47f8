/*
 * Checks that a validation behaviour validates its bound property, marks the control with the
 * border effect and manages the error labels in its target layout.
 */
using Employment.Mobile.MIVELIA.XForms.Behaviors;
using Employment.Mobile.MIVELIA.XForms.Effects;
using Employment.Mobile.MIVELIA.XForms.Validators.Implementations;
using Xamarin.Forms;
using Xunit;

namespace Employment.Mobile.Tests.Forms
{
    public class ValidationBehaviorTests
    {
        [Fact]
        public void SwitchShowsItsErrorAtOnceAndClearsItWhenToggled()
        {
            var errors = new StackLayout();
            errors.Children.Add(new Label { Text = "Please select an option", TextColor = Color.DarkRed });
            var toggle = new Switch();
            var behavior = new ValidationBehavior { PropertyName = nameof(Switch.IsToggled), ValidationTarget = errors };
            behavior.Validators.Add(new BooleanValidator());
            toggle.Behaviors.Add(behavior);

            // The switch fails at once: it gets a dark red border, and the message already in the
            // layout stays the only child.
            Assert.False(behavior.Validate());
            Assert.True(BorderEffect.GetHasBorderEffect(toggle));
            Assert.Equal(Color.DarkRed, BorderEffect.GetBorderColor(toggle));
            Assert.Single(errors.Children); // the shown message is not added twice

            // Once the switch passes, its border is cleared and the error layout is emptied and
            // hidden.
            toggle.IsToggled = true; // the property change validates again
            Assert.False(BorderEffect.GetHasBorderEffect(toggle));
            Assert.Empty(errors.Children);
            Assert.False(errors.IsVisible);

            var entry = new Entry();
            var entryBehavior = new ValidationBehavior { PropertyName = nameof(Entry.Text) };
            entryBehavior.Validators.Add(new RequiredValidator());
            entry.Behaviors.Add(entryBehavior);
            // The entry reports failure even though it shows nothing yet.
            Assert.False(entryBehavior.Validate());
            Assert.False(BorderEffect.GetHasBorderEffect(entry)); // unfocused fields show no error yet
        }
    }
}
