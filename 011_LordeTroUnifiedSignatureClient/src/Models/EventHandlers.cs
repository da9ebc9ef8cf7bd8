using System;

namespace LordeTro.UnifiedSignature.Client.Models
{
    /// <summary>
    /// 连接的状态发生改变的事件处理器
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ConnectionChangedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// 统一客户端配置发生了变化的事件处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ConfigurationChangedEventHandler(object sender, EventArgs e);
}
