// Stand-in for WPF's ElementHost (WindowsFormsIntegration), which Mono lacks: a plain control
// that holds its child and shows nothing.
namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
        public object Child { get; set; }
    }
}
