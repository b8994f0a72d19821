/*
 * Passes the arguments to Host.Run and exits with its answer.
 */
using System;

return GrasshopperHost.Host.Run(args, Console.Out);
