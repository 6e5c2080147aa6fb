using UnityEngine;
using Xunit;

public class RuleTests {

	[Fact]
	public void AdjustDamageScalesPhysicalDamageByMoraleBetweenAQuarterAndAll() {
		CreatureStats stats = new CreatureStats(100, 100, 100);
		Assert.Equal(20, stats.AdjustDamage(new Damage(20, 0)).physical);
		stats.DealDamage(new Damage(0, 50));
		Assert.Equal(12, stats.AdjustDamage(new Damage(20, 0)).physical);
	}
}
