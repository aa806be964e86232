using CYNEVIA.DWX42Wi;

namespace VPDWX.Models
{
    /// <summary>
    /// Remote control of the machine.
    /// </summary>
    public partial class DWX42WiController : DryModelRemoteController
    {
        /// <summary>
        /// Native handle passed back to the wrapper when the controller is deleted.
        /// </summary>
        internal CController _controller;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="controller">Instance of the machine control object created in the external DLL.</param>
        public DWX42WiController(CController controller)
        {
            _controller = controller;
        }
    }
}
