// Stand-in for the eye tracker's WPF controls (TETControls), which no registry serves and whose
// WPF windows don't run under Mono. The track box shows nothing, and the calibration runner
// reports at once that its window is not available.
using System;
using TETCSharpClient.Data;

namespace TETControls.TrackBox
{
    public class TrackBoxStatus
    {
    }
}

namespace TETControls.Calibration
{
    public enum CalibrationRunnerResult { Success, Failure, Abort, Error, Unknown }

    public class CalibrationRunnerEventArgs : EventArgs
    {
        public CalibrationRunnerResult Result { get; set; }
        public string Message { get; set; }
        public CalibrationResult CalibrationResult { get; set; }
    }

    public class CalibrationRunner
    {
        public event EventHandler<CalibrationRunnerEventArgs> OnResult;

        public void Start()
        {
            OnResult?.Invoke(this, new CalibrationRunnerEventArgs
            {
                Result = CalibrationRunnerResult.Abort,
                Message = "the calibration window is not available in this build"
            });
        }
    }
}
