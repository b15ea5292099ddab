/*
 * Spins a loading indicator. A 100 ms timer fires on a thread-pool thread, and each tick is
 * marshalled onto the canvas dispatcher to turn the rotation by 30 degrees. Start and Stop only
 * pause and resume the spin; the angle is never reset between runs.
 */
namespace VcrApp.UC
{
    using System.Timers;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for CircularProgressBar.xaml
	/// </summary>
	public partial class CircularProgressBar : UserControl
	{
       private Timer timer;
	   private int progress;

       public CircularProgressBar()
		{
			this.InitializeComponent();


            timer = new Timer(100);
            timer.Elapsed += OnTimerElapsed;
		}

	    public void Start()
	    {
	        timer.Start();
	    }

        public void Stop()
        {
            timer.Stop();
        }

		private void OnTimerElapsed(object sender, ElapsedEventArgs e)
		{
		    this.RotationCanvas.Dispatcher.Invoke(new VoidDelegete(delegate
		        {
		            this.SpinnerRotate.Angle += 30;
                    // Starting from a multiple of 30, twelve ticks land exactly on 360.0, so this
                    // equality check holds and the angle wraps back to 0, keeping it between 0 and
                    // 330.
                    if (this.SpinnerRotate.Angle == 360.0)
		            {
		                this.SpinnerRotate.Angle = 0.0;
		            }
		        }), null);

		}

		public int Progress
		{
			get { return this.progress; }
			set { this.progress = value; }
		}

        private delegate void VoidDelegete();
	}
}
