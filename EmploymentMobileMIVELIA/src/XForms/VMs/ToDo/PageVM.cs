using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable.Models.ToDos;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.SystemPortable;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.ToDo
{
    public class PageVM : BaseViewModel
    {
        private ToDoController _toDoListController => new ToDoController();

        /// <summary>
        /// False both before the first build (null) and when every category came back empty.
        /// </summary>
        public bool HasToDoItems
        {
            get
            {
                var toDoItems = ToDoItems;

                if (toDoItems == null)
                {
                    return false;
                }

                return toDoItems.Any();

            }

        }

        private ObservableCollection<GroupedToDoItemsVM> _toDoItems;
        public ObservableCollection<GroupedToDoItemsVM> ToDoItems
        {
            get { return _toDoItems; }
            set
            {
                // HasToDoItems is re-raised only when SetProperty reports a change, so the whole
                // collection must be replaced for bindings to re-read it.
                if (SetProperty(ref _toDoItems, value))
                {
                    OnPropertyChanged(nameof(HasToDoItems));
                }
            }
        }

        #region OpenToDoDetailsCommand

        public ICommand OpenToDoDetailsCommand
        {
            get => new Command<ToDoCellVM>(async vm => { await _toDoListController.OpenToDoDetails(vm); });
        }

        #endregion OpenToDoDetailsCommand

        public PageVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                var list = new List<GroupedToDoItemsVM>();


                // The loop bound is evaluated again at every check, so the random draw repeats on
                // each pass rather than being fixed once.
                for (var i = 0; i < Constants.Random.Next(2) + 1; i++)
                {
                    var l = new List<ToDoCellVM>();

                    var c = Utilities.RandomEnum<Employment.Mobile.MIVELIA.Portable.Models.ToDos.Category>();
                    
                    for (var j = 0; j < Constants.Random.Next(2) + 1; j++)
                    {
                        l.Add(new ToDoCellVM());

                    }
                    list.Add(new GroupedToDoItemsVM(l, $"{c}"));
                }

                ToDoItems = new ObservableCollection<GroupedToDoItemsVM>(list);
                PageLoaded = true;
            }

        }

        public override async Task Init()
        {
            await BuildToDoList();

            // Subscriber and message are both literal strings, so this Unsubscribe removes the
            // handler an earlier Init registered, and repeated Init calls leave one handler
            // instead of stacking them.
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "ToDoList.Refresh");

            MessagingCenter.Subscribe<string>("GenericStringSource", "ToDoList.Refresh", async (sender) =>
            {
                // BuildToDoList sets PageLoaded back to true once the new groups are in place.
                PageLoaded = false;
                await BuildToDoList();
            });
        }



        private async Task BuildToDoList()
        {
            var toDoItems = await _toDoListController.GetCategorizedToDos();

            var groups = new List<GroupedToDoItemsVM>();

            if (toDoItems?.Outstanding?.Any() ?? false)
            {
                groups
                .Add(await GetGroup(toDoItems.Outstanding, string.Empty));
            }

            if (toDoItems?.Today?.Any() ?? false)
            {
                groups
                    .Add(await GetGroup(toDoItems.Today, "Today"));
            }

            if (toDoItems?.Upcoming?.Any() ?? false)
            {
                groups
                    .Add(await GetGroup(toDoItems.Upcoming, "Upcoming"));
            }

            if (toDoItems?.Historical?.Any() ?? false)
            {
                groups
                    .Add(await GetGroup(toDoItems.Historical, "Historical"));
            }

            ToDoItems = new ObservableCollection<GroupedToDoItemsVM>(groups.Where(e => e != null));
            PageLoaded = true;
        }

        private async Task<GroupedToDoItemsVM> GetGroup(List<Portable.Models.ToDos.ToDo> items, string header)
        {
            List<ToDoCellVM> list = new List<ToDoCellVM>();

            if(items?.Any() ?? false )
            {
                // Cells are created and awaited one at a time, so they are initialised in the
                // order the controller returned them; Model is set before AddAndInitVMPage runs.
                foreach (var toDo in items)
                {
                    var vm = new ToDoCellVM { Model = toDo };
                    await AddAndInitVMPage(vm);
                    list.Add(vm);
                }
            }

            return new GroupedToDoItemsVM(list, header);
        }
    }
}
