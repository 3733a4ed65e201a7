/*
 * Result codes a component's CallNextFunc returns to the controller.
 */
namespace Ctrl
{
	internal enum CompStatus
	{
		COMP_STS_NORMAL = 0x0000,
		COMP_STS_ERROR,
		COMP_STS_COMPLETE,
		COMP_STS_CANCEL,
	}
}
