using System;
using System.Collections.Generic;

/// <summary>
/// Server reply to a promo code: status holds one of the STATUS_ constants, and reward lists the
/// items granted.
/// </summary>
[Serializable]
public class PromoCodeAnswer:BaseIdClass
{
	public const int	STATUS_UNDEFINED = 0;
	public const int	STATUS_OK = 1;
	public const int	STATUS_ALREADY_ACTIVATED = 2;
	public const int	STATUS_COUNT_OVER = 3;
	public const int	STATUS_TIME_OVER = 4;

		public int				status;
		public List<ItemWithCount> reward;
	
	public PromoCodeAnswer()
	{
	}
}
