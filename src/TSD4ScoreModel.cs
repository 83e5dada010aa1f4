/// <summary>
/// Shared singleton score tally. The slice total adds primary and secondary slices, and misses are
/// counted separately.
/// </summary>
public class TSD4ScoreModel {

    public static readonly TSD4ScoreModel instance = new TSD4ScoreModel();

    public int primarySlices;
    public int secondarySlices;
    public int missed;

    // Property
    public int slices {
        get {
            return primarySlices + secondarySlices;
        }
    }

}
