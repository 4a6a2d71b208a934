namespace BelviLixUtil
{
  /// <summary>
  /// The progress of a long analysis as a fraction from 0 to 1: each range takes a share of the
  /// whole and is advanced one step at a time.
  /// </summary>
  public class ProgressManager
  {
    private static ProgressManager instance;
    private double stepSize;

    public static ProgressManager GetInstance()
    {
      return instance ?? (instance = new ProgressManager());
    }

    public double Progress { get; private set; }

    /// <summary>
    /// Starts a range of the given number of steps that together make up share of the whole.
    /// </summary>
    public void ProgressAddNewRange(int steps, double share)
    {
      stepSize = steps > 0 ? share / steps : 0;
    }

    public void ProgressIncrementStable()
    {
      Progress = System.Math.Min(1.0, Progress + stepSize);
    }
  }
}
