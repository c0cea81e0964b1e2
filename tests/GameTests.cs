/*
 * Drives the whole game through Program.Main on text input, then checks the shared static state in
 * GameObject.live and the scripts, running further commands with Program.Run on the same state.
 * Each Play starts over from the menu because Main loads level 0, which destroys whatever the last
 * test left alive. Since this state is static, the tests rely on the assembly attribute in
 * JobTests that turns off parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests {

	static string Play(string input) {
		// A previous Exit leaves quit true, which would stop Main before it reads any input.
		Application.quit = false;
		Console.SetIn(new StringReader(input));
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Program.Main();
		return output.ToString();
	}

	static GameObject[] Named(string name) { return GameObject.live.Where(g => g.name == name).ToArray(); }
	static TaxiScript Taxi() { return Object.FindObjectsOfType<TaxiScript>()[0]; }

	static void Put(GameObject go, float x, float y) { go.transform.position = new Vector3(x, y, 0); }

	[Fact]
	public void MenuStartsTheCityAndExitQuits() {
		string output = Play("click Start\n");
		Assert.StartsWith("Loader Menu\n[Start]\n[Exit]\n", output);
		Assert.Single(Named("Taxi"));
		// Main checks quit before each read, so once Exit sets it the "0 0 1" line is never run.
		Play("click Exit\n0 0 1\n");
		Assert.True(Application.quit);
	}

	[Fact]
	public void CancelGoesBackToTheMenu() {
		Play("click Start\ncancel\n");
		// Cancel is expected to reload level 0, leaving only the menu's Loader.
		Assert.Equal("Loader", Assert.Single(GameObject.live).name);
	}

	[Fact]
	public void PassengersAppearAtBuildingsUpToMaxPopWithTheTemplate() {
		// 0.1 s is 5 frames, enough for one clone at one of the three building x positions.
		Play("click Start\n0 0 0.1\n");
		GameObject clone = Assert.Single(Named("Passanger(Clone)"));
		Assert.Contains(clone.transform.position.x, new float[] { -8, 0, 8 });
		Assert.Equal(-0.5f, clone.transform.position.y);
		Program.Run("0 0 10");
		Assert.Equal(2, Named("Passanger(Clone)").Length);
		// Raising the cap after two clones exist is still expected to leave exactly two.
		Object.FindObjectsOfType<GameScript>()[0].MaxPop = 3;
		Program.Run("0 0 20");
		Assert.Equal(2, Named("Passanger(Clone)").Length);
	}

	[Fact]
	public void PassengersWalkTurnAtTheEdgeAndOnlyClonesExpire() {
		Play("click Start\n0 0 0.1\n");
		GameObject clone = Named("Passanger(Clone)")[0];
		PassengersScript walker = clone.GetComponent<PassengersScript>();
		FieldInfo state = typeof(PassengersScript).GetField("State", BindingFlags.Instance | BindingFlags.NonPublic);
		// Sets the private State field to the enum member whose value is 1.
		state.SetValue(walker, Enum.ToObject(state.FieldType, 1));
		// x 9.8 is just inside the ground's right edge at 10, where the walker is expected to
		// turn, shown by localScale.x -1.
		Put(clone, 9.8f, -0.5f);
		Program.Run("0 0 1");
		Assert.Equal(0.2f, clone.GetComponent<Animator>().values["Speed"]);
		Assert.Equal(-1, clone.transform.localScale.x);
		Assert.InRange(clone.transform.position.x, 9.81f, 9.86f);
		walker.WaitTime = 0.5f;
		// Shortening both wait times lets the clone expire within one second, while the template
		// must survive.
		Object.FindObjectsOfType<PassengersScript>().Single(p => p.Model).WaitTime = 0.5f;
		Program.Run("0 0 1");
		Assert.Empty(Named("Passanger(Clone)"));
		Assert.Single(Named("Passanger"));
	}

	[Fact]
	public void TaxiFliesOnFuelAndFacesItsWay() {
		Play("click Start\n0 0 0.1\n0 1 0.4\n1 0 0.25\n");
		TaxiScript taxi = Taxi();
		Assert.True(taxi.transform.position.y > 0);
		Assert.InRange(taxi.transform.position.x, -2.1f, -2);
		// Fuel is expected to drop 0.01 per frame only while input is held: 20 frames for 0.4 s
		// plus 12 for 0.25 s (12.5 rounds to even) gives 32, not counting the 5 idle frames.
		Assert.Equal(100 - 0.01f * 32, taxi.Fuel, 3);
		Program.Run("-1 0 0.1");
		Assert.Equal(-1, taxi.transform.localScale.x);
		Program.Run("0 0 2");
		taxi.Fuel = 0;
		// With no fuel the input is expected to do nothing, so the taxi falls back to rest on the
		// ground.
		Program.Run("1 1 0.5");
		Assert.Equal(-0.32f, taxi.transform.position.y, 3);
		Assert.Equal(0, taxi.Fuel);
	}

	[Fact]
	public void TaxiLandsAndIsHurtOnlyWhileNotLanded() {
		Play("click Start\n0 0 1\n");
		TaxiScript taxi = Taxi();
		Assert.Equal(100, taxi.TaxiLife);
		Program.Run("0 1 1");
		Assert.Equal("TaxiFly", taxi.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).name);
		Program.Run("0 0 2");
		// -0.32 is the ground top at -0.5 plus half the taxi's 0.36 height.
		Assert.Equal(-0.32f, taxi.transform.position.y, 3);
		Assert.Equal("TaxiIdleDown", taxi.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).name);
		float life = taxi.TaxiLife;
		Assert.True(life < 100);
		Program.Run("0 0 2");
		Assert.Equal(life, taxi.TaxiLife);
	}

	[Fact]
	public void RefuelsOnTheStandOnlyWithMoney() {
		Play("click Start\n0 0 0.1\n");
		TaxiScript taxi = Taxi();
		// x 3 is over the fuel stand, which spans 2.5 to 3.5.
		Put(taxi.gameObject, 3, -0.3f);
		taxi.Fuel = 50;
		Program.Run("0 0 0.2");
		// 0.2 s is 10 frames of refuelling, which must both add fuel and cost money.
		Assert.True(taxi.Fuel > 52 && taxi.Money < 17);
		taxi.Money = 0;
		float fuel = taxi.Fuel;
		Program.Run("0 0 0.2");
		Assert.Equal(fuel, taxi.Fuel);
	}

	[Fact]
	public void PicksUpAndDeliversForAFare() {
		Play("click Start\n0 0 0.1\n");
		TaxiScript taxi = Taxi();
		// The template is placed under the taxi to show that it is never picked up.
		Put(Named("Passanger")[0], -4, -0.5f);
		Assert.Contains("Passenger : 0 /2", Program.Run("0 0 0.1"));
		Assert.Single(Named("Passanger"));
		Put(taxi.gameObject, Named("Passanger(Clone)")[0].transform.position.x - 0.3f, -0.3f);
		Assert.Contains("Passenger : 1 /2", Program.Run("0 0 0.1"));
		Assert.Empty(Named("Passanger(Clone)"));
		GameObject signal = Assert.Single(Named("Signal(Clone)"));
		Assert.Equal(1, signal.transform.position.y);
		Put(taxi.gameObject, signal.transform.position.x - 0.3f, -0.3f);
		Assert.Contains("Passenger : 0 /2", Program.Run("0 0 0.1"));
		Assert.InRange(taxi.Money, 70, 20 + 50 + 11 * 20);
		Assert.Empty(Named("Signal(Clone)"));
	}

	[Fact]
	public void TakesAtMostMaxPassengerPassengers() {
		Play("click Start\n0 0 0.1\n");
		GameObject model = GameObject.FindGameObjectWithTag("Passanger");
		for (int i = 0; i < 3; i++) {
			// Instantiate copies the public Model flag, so each clone must be cleared to act as a
			// real passenger.
			GameObject clone = (GameObject)Object.Instantiate(model);
			clone.GetComponent<PassengersScript>().Model = false;
			Put(clone, -4, -0.5f);
		}
		Assert.Contains("Passenger : 2 /2", Program.Run("0 0 0.2"));
		// Two of the three clones are taken and one is left at x -4, matching the cap of 2.
		Assert.Single(Named("Passanger(Clone)"), p => p.transform.position.x == -4);
	}

	[Fact]
	public void HudShowsLifeFuelMoneyAndPassengers() {
		string output = Play("click Start\n0 0 0.1\n");
		Assert.Contains("Life : 100%\nFuel : 100%\nMoney : 20 €\nPassenger : 0 /2\n", output);
	}

	[Fact]
	public void CameraFollowsTheTaxi() {
		Play("click Start\n0 1 0.4\n");
		Vector3 taxi = Taxi().transform.position, camera = Named("Camera")[0].transform.position;
		Assert.Equal((taxi.x, taxi.y, -10f), (camera.x, camera.y, camera.z));
	}

	[Fact]
	public void StreetLightsSwitchOffForHalfASecond() {
		Play("click Start\n");
		Light light = Object.FindObjectsOfType<Light>()[0];
		string seen = "";
		for (int i = 0; i < 150; i++) {
			Program.Run("0 0 0.02");
			// Each frame the light's enabled flag must match the animator's "On" value.
			Assert.Equal<object>(light.enabled, light.GetComponent<Animator>().values["On"]);
			seen += light.enabled ? "1" : "0";
		}
		// On for 50 to 53 or 100 to 103 frames, then off for 24 to 26 frames, about 0.5 s at 0.02
		// s a frame, then on again.
		Assert.Matches("^(1{50,53}|1{100,103})0{24,26}1", seen);
	}
}
