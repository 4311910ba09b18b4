/// <summary>
/// The outcome a CardResult records for a card.
/// </summary>
public enum CounterCheckType
{
    None,
}
