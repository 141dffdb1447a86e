/*
 * Fills the window's progress bar from 0 to 99 over about five seconds, from a worker thread
 * started in the constructor.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace BradaVio
{
    /// <summary>
    /// Interaction logic for Download.xaml
    /// </summary>
    public partial class Download : Window
    {
        public Download()
        {
            InitializeComponent();
            Thread t1 = new Thread(new ThreadStart(() =>
            {
                for (int i = 0; i < 100; i++)
                {
                    // Invoke waits until the UI thread has run the update, so the captured i still
                    // holds this pass's value when it is read.
                    this.Progress.Dispatcher.Invoke(new Action(() =>
                    {
                        this.Progress.Value = i;
                    }), System.Windows.Threading.DispatcherPriority.Background);
                    Thread.Sleep(50);

                }

            }));

            t1.Start();
        }
    }
}
