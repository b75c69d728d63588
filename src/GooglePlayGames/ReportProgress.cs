/*
 * Signature for reporting progress on an id, with a callback that receives a success flag.
 */
using System;

namespace GooglePlayGames
{
	internal delegate void ReportProgress(string id, double progress,
        Action<bool> callback);
}
