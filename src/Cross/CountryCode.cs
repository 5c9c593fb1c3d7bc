namespace Cross {
    /// <summary>
    /// JP is 0 and is also the default value of an unset CountryCode.
    /// </summary>
    public enum CountryCode {
        JP,		//!定数
        US		//!定数
    };
}
