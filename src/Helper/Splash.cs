/*
 * Runs a simulated progress animation on a worker thread, then replaces the sender activity with a
 * new instance of another activity's type. The bar advances from 0 to 100 with a random pause per
 * step. The next activity then starts with no transition animation and the sender finishes.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Threading;
using System.Threading.Tasks;
using IxviVel.PoultryExpert;

namespace IxviVel.Helper
{
    /// <summary>
    /// Helper class for a splash screen
    /// </summary>
    public static class Splash
    {
        
        /// <summary>
        /// Progress Bar with callback
        /// </summary>
        /// <param name="sender">Sender Activity</param>
        /// <param name="callAfter">Activity to call after progress</param>
        /// <param name="progressBar"></param>
        public static void Progress(Activity sender, Activity callAfter, ProgressBar progressBar)
        {
            progressBar.Visibility = ViewStates.Visible;
            Task.Run(() =>
            {
                //the Worker thread
                int i = 0;
                int upperBound = 20;
                int lowerBound = 11;
                for (i = 0; i <= 100; i++)
                {
                    // NextDouble is scaled into [11, 20) and then rounded, so each step sleeps 11
                    // to 20 ms and the 101 steps take roughly 1.1 to 2 seconds.
                    Thread.Sleep(Convert.ToInt32(new System.Random().NextDouble() * (upperBound - lowerBound) + lowerBound));
                    progressBar.Progress = i;
                }
                bool breakout = false;
                do
                {
                    if (i >= 100)
                    {
                        breakout = true;
                        // Only the type of callAfter is used; the intent creates a fresh instance
                        // of that type.
                        Intent intent = new Intent(sender, callAfter.GetType());
                        intent.AddFlags(ActivityFlags.NoAnimation);
                        sender.StartActivity(intent);
                        sender.OverridePendingTransition(0, 0);
                        sender.Finish();
                    }

                } while (!breakout);


            });



        }
    }
}
