// Stand-in for the weapon system asset: ChainDamage, present only as a type.
public class ChainDamage : DamageBase
{
}
