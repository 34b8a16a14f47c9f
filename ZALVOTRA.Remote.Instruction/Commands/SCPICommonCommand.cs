/*
 * Registers the Remote's own error codes and the two common commands on a SCPI instance. The
 * identification query builds its answer from four product fields joined by commas, in the fixed
 * order factory, model, serial number, firmware version.
 */
using ZALVOTRA.Remote.Nng;
using Obdalio.Protocols.Scpi;

namespace ZALVOTRA.Remote.Commands
{
    /// <summary>
    /// IEEE 488.2 common commands: *IDN? from the backend's product info, *CLS on the error queue.
    /// </summary>
    public static class SCPICommonCommand
    {
        public static void Initialize(SCPI scpi)
        {
            // Errors are registered first, so the BackendNoReply code that Identification may add
            // is known to the error manager.
            scpi.ErrorMgr.RegisterErrors<CustomError>();
            scpi.Commands.AddCommand(
                new SCPICommand("*IDN?", Identification),
                new SCPICommand("*CLS", ClearStatus));
        }

        /// <summary>
        /// "manufacturer,model,serial number,firmware version"
        /// </summary>
        static CommandResponse Identification(CommandRequest request)
        {
            // Without a backend reply the query answers nothing, and the failure shows only as
            // error 101 in the queue.
            if (!NngCommonCommand.GetProductInfo(out var product))
            {
                request.SCPI.ErrorMgr.AddError((int)CustomError.BackendNoReply);
                return CommandResponse.NoResponse;
            }
            return new CommandResponse($"{product.ProductFactory},{product.ProductModel},{product.ProductSN},{product.ProductFirmwareVersion}");
        }

        static CommandResponse ClearStatus(CommandRequest request)
        {
            request.SCPI.ErrorMgr.Clear();
            return CommandResponse.NoResponse;
        }
    }
}
