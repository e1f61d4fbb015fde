/*
 * Common base of the view models, raising PropertyChanged for bindings. Setters go through
 * SetProperty, which stores the value and notifies only on a real change. RunBusy wraps
 * asynchronous loads so that IsBusy is true exactly while they run, which lets a page bound to
 * IsBusy show progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace BrateRa.Covid19.AppCovid19.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        private bool isBusy;
        private string title = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        // IsBusy while the work runs; a failure is caught and leaves the page as it was.
        protected async Task RunBusy(Func<Task> work)
        {
            IsBusy = true;
            try
            {
                await work();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The name comes from CallerMemberName, so Title's setter reports "Title"; assigning an
        /// equal value, such as the same title twice, raises nothing.
        /// </summary>
        protected void SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return;

            backingStore = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
