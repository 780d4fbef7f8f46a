// Stands in for the TD.SandBar menu library (not served by a registry): a look of the bars; WinForms draws them its own way.
namespace TD.SandBar
{
    public class WhidbeyRenderer
    {
    }
}
