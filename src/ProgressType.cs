/*
 * Progress state passed to the view, which maps it to a bar state.
 */
namespace Nokia.CareSuite.PlugIns.PapiSoftwareUpdate
{
    public enum ProgressType
    {
        Normal,

        Faulted,
        
        Completed
    }
}
