using System.Linq;
using Launcher;
using Xunit;

// The app runs on one UI thread with one current Application: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Voice.Tests
{
    // The toast sample as the launcher starts it: each button of its MainPage shows its toast.
    public class ToastSampleTests
    {
        [Theory]
        [InlineData("ceshi", "toast message (Short): wewrw")]
        [InlineData("succ", "toast success (Short): sssss")]
        [InlineData("error", "toast error (Short): error")]
        public void EachButtonShowsItsToast(string button, string toast)
        {
            var phone = Phone.Start(new ToastSampleActivity());
            Assert.Contains("page: MainPage", phone.Show());

            phone.Tap(button);

            Assert.Equal(toast, Plugin.Toast.CrossToastPopUp.Shown.Last());
        }
    }
}
