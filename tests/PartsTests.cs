/*
 * Checks small components built on bare GameObjects: a digit sprite, a two-key dictionary, a
 * character's facing and the metre formatting that two classes share.
 */
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
	[Fact]
	public void SpriteNumberShowsItsDigit()
	{
		GameObject obj = new GameObject("Number");
		// The object stays inactive while the sprites are filled, because Unity delays Awake and
		// OnEnable of added components until activation. On activation the renderer starts at
		// digit 0.
		obj.SetActive(false);
		obj.AddComponent<SpriteRenderer>();
		SpriteNumber number = obj.AddComponent<SpriteNumber>();
		number.numbers = new Sprite[10];
		for (int i = 0; i < 10; i++)
			number.numbers[i] = new Sprite();
		obj.SetActive(true);
		Assert.Same(number.numbers[0], number.render.sprite);

		number.SetNumber(7);
		Assert.Same(number.numbers[7], obj.GetComponent<SpriteRenderer>().sprite);
	}

	[Fact]
	public void MultiKeyDictionaryIndexerAddsWhileContainsKeyDoesNot()
	{
		MultiKeyDictionary<int, string, float> dictionary = new MultiKeyDictionary<int, string, float>();
		Assert.False(dictionary.ContainsKey(1, "a"));
		// ContainsKey on a missing pair added nothing. Assigning through the first-key indexer
		// creates the entry, and it is counted as a single outer key.
		Assert.Empty(dictionary);

		dictionary[1]["a"] = 2f;
		Assert.True(dictionary.ContainsKey(1, "a"));
		Assert.False(dictionary.ContainsKey(1, "b"));
		Assert.Single(dictionary);
	}

	[Fact]
	public void UserCharacterStaysUnrotated()
	{
		GameObject obj = new GameObject("Character");
		obj.transform.position = new Vector3(5f, 0f, 5f);
		obj.AddComponent<UserCharacter>();
		EngineLoop.Run(0.1f);

		Vector3 forward = obj.transform.forward;
		Assert.Equal(0f, forward.x, 4);
		Assert.Equal(1f, forward.z, 4);
	}

	[Fact]
	public void MeterStringsRoundToMetresBelowAKilometreAndToHundredthsOfKilometresAbove()
	{
		GameObject obj = new GameObject("Meter");
		UIMeterTextout meter = obj.AddComponent<UIMeterTextout>();
		RandomEggSpawner spawner = obj.AddComponent<RandomEggSpawner>();
		// Both formatters must agree: 742.6 rounds to 743m, 1534 becomes 1.53km with two decimals,
		// and an exact 1000 drops its zeros to 1km.
		foreach (System.Func<float, string> format in new System.Func<float, string>[] { meter.GetMeterString, spawner.GetMeterString })
		{
			Assert.Equal("743m", format(742.6f));
			Assert.Equal("1.53km", format(1534f));
			Assert.Equal("1km", format(1000f));
		}
	}
}
