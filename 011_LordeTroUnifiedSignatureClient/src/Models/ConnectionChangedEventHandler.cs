/*
 * Declares the handler signature for connection-change notifications: a sender plus plain
 * EventArgs.
 */
using System;

namespace LordeTro.UnifiedSignature.Client.Models
{
    public delegate void ConnectionChangedEventHandler(object sender, EventArgs e);
}
