/// <summary>
/// The grades of three cards given in an exchange, A the highest and C the lowest; the order is the
/// one of the passive exchange's rate table.
/// </summary>
public enum CardExchangeType
{
	AAA,
	AAB,
	AAC,
	ABC,
	ABB,
	ACC,
	BBB,
	BBC,
	BCC,
	CCC
}
