/// <summary>
/// Callback signature for a money change, passing the money data and its amount before and after.
/// </summary>
public delegate void EventMoneyChanged(ALRARO.VeldaRia.StaticDataMoney money, int before, int after);
