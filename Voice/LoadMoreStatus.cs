namespace Voice
{
    /// <summary>
    /// 列表状态
    /// </summary>
    public enum LoadMoreStatus
    {
        /// <summary>
        /// 默认
        /// </summary>
        StatusDefault,

        /// <summary>
        /// 正在加载
        /// </summary>
        StatusLoading,

        /// <summary>
        /// 有数据
        /// </summary>
        StatusHasData,

        /// <summary>
        /// 没有数据
        /// </summary>
        StatusNoData
    }
    
}
