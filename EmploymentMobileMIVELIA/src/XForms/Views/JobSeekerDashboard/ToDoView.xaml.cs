namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;

  /// <summary>
  /// To do view.
  /// </summary>
  public partial class ToDoView : ContentView
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="T:Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard.ToDoView"/> class.
    /// </summary>
    public ToDoView()
    {
      this.InitializeComponent();
    }
  }
}
