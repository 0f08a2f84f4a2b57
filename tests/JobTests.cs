/*
 * Plays whole games through Host's typed commands (pointing at a named object or a screen
 * position, clicking, scrolling, showing the HUD) and checks the scene objects and HUD text that
 * result. The constructor starts a fresh game for each test, and all tests share one scene, so the
 * assembly attribute keeps them from running in parallel. Place fills the board from a layout
 * string, one card per turn. After all eighteen are placed the game is in phase 2, where single
 * commands act with cards. Board objects are found by name, C(x,0,z) for cards and EP(x,-1,z) for
 * free places, in world units of 22 per grid step.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game played through the start's typed commands, on the scene the start builds.
/// </summary>
public class JobTests
{
    // Placements in grid steps, players taking turns from Bleu. In phase 2: Bleu's Larme disables
    // Rouge's Mage, Rouge's Larme Bleu's Mage; Bleu's Arbre keeps its Elephant and Roi; Rouge's
    // Tour stands between Bleu's Sacrifice and Rouge's Roi; Bleu's Assassin can kill Rouge's Mage,
    // which cuts Rouge's Elephant and Bleu's Brasier off.
    const string Fights = "Assassin 1 0, Mage 2 0, Sacrifice -1 0, Assassin -2 0, Tour 0 1, Tour -1 1, Larme 1 1, Arbre 0 -1, Mage -2 -1, Brasier 1 -1, Elephant -2 1, Elephant 3 0, Brasier 4 0, Larme -3 -1, Arbre -3 1, Roi -1 2, Roi -2 2, Sacrifice -3 0";
    // Bleu's Brasier beside Rouge's, whose Assassin above is kept by its Arbre; the two Larmes
    // stand side by side.
    const string Fire = "Brasier 1 0, Brasier 2 0, Larme -1 0, Larme -2 0, Arbre -1 1, Arbre 0 1, Elephant -1 -1, Assassin 1 1, Mage 0 -1, Mage 1 -1, Roi -2 1, Roi 3 0, Sacrifice 2 1, Elephant 2 -1, Tour -2 -1, Tour -3 0, Assassin -3 1, Sacrifice -3 -1";
    // Bleu's Elephant before a line of two Rouge cards, its Mage in line with Rouge's Tour and Roi,
    // its Roi above the Source with a free place above it.
    const string Moves = "Elephant 1 0, Assassin 2 0, Mage -1 0, Tour -2 0, Roi 0 1, Roi -3 0, Sacrifice -1 -1, Larme 0 -1, Larme 1 -1, Mage 3 0, Tour -1 1, Arbre -2 1, Arbre 1 1, Elephant 2 1, Assassin -3 -1, Brasier 2 -1, Brasier 3 1, Sacrifice -2 -1";
    // Bleu's cards left of the Source, its Assassin above it; Rouge's hang on the Source through
    // its Mage alone, right of the Source.
    const string Apart = "Assassin 0 1, Mage 1 0, Arbre -1 0, Roi 2 0, Brasier 0 -1, Elephant 3 0, Elephant -1 1, Larme 2 1, Larme -1 -1, Tour 2 -1, Mage -2 0, Sacrifice 3 1, Roi 0 2, Arbre 3 -1, Sacrifice -2 1, Assassin 4 0, Tour -2 -1, Brasier 4 1";
    // Rouge's Larme is placed before Bleu's Arbre, which Bleu's Mage can swap with the Elephant
    // that stands beside both the Larme and Bleu's Roi.
    const string Order = "Roi 1 0, Larme 0 1, Elephant 1 1, Assassin -1 0, Mage 2 0, Brasier -2 0, Arbre -1 -1, Elephant -3 0, Larme 3 0, Mage -4 0, Brasier 4 0, Roi -2 1, Assassin 3 1, Sacrifice -3 1, Sacrifice 4 1, Tour -4 1, Tour 2 -1, Arbre -2 -1";

    public JobTests()
    {
        // xUnit builds a new JobTests for every test, so each test starts from a newly built game
        // rather than from what an earlier test left.
        Host.NewGame();
    }

    static string Play(params string[] lines)
    {
        // With no lines given, the empty string is returned.
        string hud = "";
        foreach (string line in lines)
            hud = Host.Run(line);
        return hud;
    }

    static string Place(string layout)
    {
        string hud = "";
        // Entries are "Name x z" in grid steps, joined by a comma and a space; any other separator
        // would leave the number parsing to fail.
        string[] entries = layout.Split(", ");
        // An even index goes to Bleu and an odd one to Rouge, which matches turns alternating from
        // Bleu. For example, entry 8 of Fights, "Mage -2 -1", is Bleu's and lands on
        // EP(-44,-1,-22), so the card appears as C(-44,0,-22).
        for (int i = 0; i < entries.Length; i++) {
            string[] e = entries[i].Split(' ');
            // Each placement is four commands: point at the hand button, click to take it, point
            // at the free place, and click to set it down.
            hud = Play("point Button_" + e[0] + (i % 2 == 0 ? "_Bleu" : "_Rouge"), "click",
                "point EP(" + int.Parse(e[1]) * 22 + ",-1," + int.Parse(e[2]) * 22 + ")", "click");
        }
        return hud;
    }

    static Card_Script Card(string name)
    {
        GameObject card = GameObject.Find(name);
        // Unity's bool conversion of the found object makes a missing card come back as null,
        // which the Assert.Null checks rely on.
        return card ? card.GetComponent<Card_Script>() : null;
    }

    static string Text(string name)
    {
        // A missing object makes this throw rather than return null.
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    [Fact]
    public void StartShowsPlayerOneWithAFullHandRoundTheSource()
    {
        string shown = Play("show");
        Assert.Contains("Joueur : 1 | Tour : 1 | Phase : 1", shown);
        Assert.Contains("hand: Button_Arbre_Bleu Button_Assassin_Bleu Button_Brasier_Bleu Button_Elephant_Bleu Button_Larme_Bleu Button_Mage_Bleu Button_Roi_Bleu Button_Sacrifice_Bleu Button_Tour_Bleu\n", shown);
        // The eight free places are the eight neighbours of the Source, including diagonals.
        Assert.Equal(8, Object.FindObjectsOfType<EmptyPlace_Script>().Length);
        Assert.NotNull(Card("C(0,0,0)"));
        Assert.Null(GameObject.Find("ReplayButton"));
    }

    [Fact]
    public void PointingAtAHandCardShowsItsRule()
    {
        Play("point Button_Larme_Bleu");
        Assert.StartsWith("La Larme\nPassif : Les unités adjacentes adverse", Text("Card_Text_P1"));
        // Moving the pointer off the hand clears the rule text.
        Play("mouse 960 700");
        Assert.Equal("", Text("Card_Text_P1"));
    }

    [Fact]
    public void PlacingACardPassesTheTurnAndTheHand()
    {
        Play("point Button_Assassin_Bleu", "click", "point EP(22,-1,0)");
        Assert.NotNull(GameObject.Find("NewCard"));
        // While the card is previewed in the slot, its hand button is hidden by a zero alpha.
        Assert.Equal(0, GameObject.Find("Button_Assassin_Bleu").GetComponent<Image>().color.a);

        string hud = Play("click");
        Assert.StartsWith("Joueur : 2 | Tour : 2", hud);
        // Value 2 is the Assassin's and Color 1 is Bleu's.
        Assert.Equal(2, Card("C(22,0,0)").Value);
        Assert.Equal(1, Card("C(22,0,0)").Color);
        // Placing a card opens new places round it, here on the diagonal (2,1).
        Assert.NotNull(GameObject.Find("EP(44,-1,22)"));
        Assert.Null(GameObject.Find("Button_Assassin_Bleu"));
        Assert.False(GameObject.Find("Main_Bleu").GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.Contains("hand: Button_Arbre_Rouge ", Play("show"));
    }

    [Fact]
    public void APickIsTakenBackAndAnotherPlaced()
    {
        Play("point Button_Assassin_Bleu", "click", "point EP(22,-1,0)");
        // Leaving the slot for another hand card drops the preview; the click then goes to the
        // card held, which goes back: no second pick.
        Play("point Button_Roi_Bleu");
        Assert.Null(GameObject.Find("NewCard"));
        Assert.Equal(1, GameObject.Find("Button_Assassin_Bleu").GetComponent<Image>().color.a);
        Play("click");
        Assert.False(GameObject.Find("MainScript").GetComponent<MainScript>().IsPlacing());
        Assert.True(GameObject.Find("Button_Roi_Bleu").transform.position.y > 100);

        Play("point Button_Roi_Bleu", "click", "point EP(-22,-1,0)", "click");
        // Value 7 is the Roi's, and no Assassin was placed at (1,0).
        Assert.Equal(7, Card("C(-22,0,0)").Value);
        Assert.Null(Card("C(22,0,0)"));
    }

    [Fact]
    public void PhaseTwoClearsTheSlotsAndAppliesPassives()
    {
        string hud = Place(Fights);
        // All eighteen cards are down after eighteen turns, so turn 19 opens phase 2 with Bleu
        // again.
        Assert.StartsWith("Joueur : 1 | Tour : 19 | Phase : 2 | CNT: 9", hud);
        Assert.Empty(Object.FindObjectsOfType<EmptyPlace_Script>());
        // C(-44,0,22) is Bleu's Elephant, kept by Bleu's Arbre at (-3,1). C(-44,0,-22) is Bleu's
        // Mage beside Rouge's Larme, and C(44,0,0) is Rouge's Mage, diagonal to Bleu's Larme.
        Assert.False(Card("C(-44,0,22)").IsKillable());
        Assert.True(Card("C(22,0,0)").IsKillable());
        Assert.False(Card("C(-44,0,-22)").IsEnabled());
        Assert.False(Card("C(44,0,0)").IsEnabled());
        Assert.True(GameObject.Find("PASS_BUTTON").GetComponent<Image>().enabled);
    }

    [Fact]
    public void TwoAdjacentLarmesDisableEachOtherOnly()
    {
        Place(Fire);
        Assert.False(Card("C(-22,0,0)").IsEnabled());
        Assert.False(Card("C(-44,0,0)").IsEnabled());
        // Rouge's Arbre at (0,1) is diagonal to Bleu's disabled Larme and stays enabled, so a
        // disabled Larme disables no one. Rouge's Assassin at (-3,1) is beside its own Larme.
        Assert.True(Card("C(0,0,22)").IsEnabled());
        Assert.True(Card("C(-66,0,22)").IsEnabled());
    }

    [Fact]
    public void PointingAtABoardCardShowsItsRuleAndBorder()
    {
        Place(Moves);
        Play("point C(22,0,0)");
        Assert.StartsWith("L'Elephant (Bleu)\nUtilisation", Text("Card_Text_P2"));
        Assert.NotNull(GameObject.Find("BDOverView"));
        Play("mouse 960 1000");
        Assert.Equal("", Text("Card_Text_P2"));
        Assert.Null(GameObject.Find("BDOverView"));
    }

    [Fact]
    public void AssassinKillsAnAdjacentEnemyAndCardsCutOffFromTheSourceGo()
    {
        Place(Apart);
        // Rouge's Assassin at (4,0) cannot be killed, yet it is removed with the others once the
        // Mage at (1,0) no longer links it to the Source.
        Assert.False(Card("C(88,0,0)").IsKillable());
        string hud = Play("point C(0,0,22)", "click", "point C(22,0,0)", "click");
        Assert.Null(Card("C(22,0,0)"));
        // With Rouge's last card gone, the game ends.
        Assert.DoesNotContain(Object.FindObjectsOfType<Card_Script>(), c => c.Color == 2);
        Assert.StartsWith("Joueur : 2 | Tour : 20 | Phase : 2 | CNT: 0 | Win: Victoire du Joueur Bleu", hud);
    }

    [Fact]
    public void BrasierChainStopsAtAProtectedCardAndGoesOnThroughABrasier()
    {
        Place(Fire);
        // The second click sets off the Brasier chosen by the first.
        string hud = Play("point C(22,0,0)", "click", "click");
        Assert.StartsWith("Joueur : 2", hud);
        // These are Bleu's Brasier itself, Rouge's Brasier, Rouge's Mage, and through Rouge's
        // Brasier its Roi and Elephant.
        foreach (string dead in new[] { "C(22,0,0)", "C(44,0,0)", "C(22,0,-22)", "C(66,0,0)", "C(44,0,-22)" })
            Assert.Null(Card(dead));
        // Rouge's Assassin at (1,1), kept by its Arbre, survives with its value 2, and Bleu's
        // Sacrifice at (2,1) reads 10.
        Assert.Equal(2, Card("C(22,0,22)").Value);
        Assert.Equal(10, Card("C(44,0,22)").Value);
        Assert.NotNull(Card("C(0,0,0)"));
    }

    [Fact]
    public void ElephantPushesALineUnlessItHoldsACardThatCannotMove()
    {
        Place(Moves);
        // The Source cannot be pushed, so the refused target keeps the turn and leaves the
        // Elephant's action waiting.
        Assert.StartsWith("Joueur : 1", Play("point C(22,0,0)", "click", "point C(0,0,0)", "click"));
        Assert.Equal(4, Card("C(22,0,0)").Value);

        // The still waiting Elephant now takes the target: the Assassin (2) and the Mage (6) each
        // move one step along the line, and the Elephant (4) takes (2,0).
        Assert.StartsWith("Joueur : 2", Play("point C(44,0,0)", "click"));
        Assert.Equal(4, Card("C(44,0,0)").Value);
        Assert.Equal(2, Card("C(66,0,0)").Value);
        Assert.Equal(6, Card("C(88,0,0)").Value);
        Assert.Null(Card("C(22,0,0)"));
    }

    [Fact]
    public void MageSwapsTwoCardsButNotOneBehindItsTour()
    {
        Place(Moves);
        // The Rouge Roi at (-3,0) lies behind Rouge's Tour at (-2,0) and is refused. The Mage's
        // action then takes the Elephant at (1,0) as the first card of the swap.
        Play("point C(-22,0,0)", "click", "point C(-66,0,0)", "click", "point C(22,0,0)", "click");
        Assert.StartsWith("Joueur : 2", Play("point C(44,0,0)", "click"));
        Assert.Equal(2, Card("C(22,0,0)").Value);
        Assert.Equal(4, Card("C(44,0,0)").Value);
        Assert.Equal(7, Card("C(-66,0,0)").Value);
    }

    [Fact]
    public void AnArbreSwappedBesideAnEnemyLarmeProtectsNoOne()
    {
        Place(Order);
        // Bleu's Mage swaps its Arbre at (-1,-1) with the Elephant at (1,1). This puts the Arbre
        // beside Rouge's Larme at (0,1), which disables it, so Bleu's Roi at (1,0) is left
        // unprotected.
        Assert.StartsWith("Joueur : 2", Play("point C(44,0,0)", "click", "point C(-22,0,-22)", "click", "point C(22,0,22)", "click"));
        Assert.Equal(1, Card("C(22,0,22)").Value);
        Assert.False(Card("C(22,0,22)").IsEnabled());
        Assert.True(Card("C(22,0,0)").IsKillable());
    }

    [Fact]
    public void RoiMovesAnAllyToAFreePlaceOrPutsItBack()
    {
        Place(Moves);
        Play("point C(0,0,22)", "click", "point C(-22,0,0)", "click", "point EP(0,-1,44)");
        // Back on its own place, the click cancels.
        Assert.StartsWith("Joueur : 1", Play("mouse 740 540", "click"));
        Assert.Empty(Object.FindObjectsOfType<EmptyPlace_Script>());

        // The same move again, this time ending with a click on the free place.
        Play("point C(0,0,22)", "click", "point C(-22,0,0)", "click", "point EP(0,-1,44)");
        Assert.StartsWith("Joueur : 2", Play("click"));
        // Value 6 is the Mage, now at (0,2). The free places shown for the move are gone
        // afterwards.
        Assert.Equal(6, Card("C(0,0,44)").Value);
        Assert.Null(Card("C(-22,0,0)"));
        Assert.Empty(Object.FindObjectsOfType<EmptyPlace_Script>());
    }

    [Fact]
    public void SacrificeBecomesADieuThatKillsAnyCardNotBehindATour()
    {
        Place(Fights);
        // Bleu's Assassin kills Rouge's Mage to hand the turn to Rouge.
        Play("point C(22,0,0)", "click", "point C(44,0,0)", "click");
        // Rouge's Assassin: Bleu's Elephant is kept by its Arbre, the Sacrifice is not.
        Play("point C(-44,0,0)", "click", "point C(-44,0,22)", "click");
        Assert.NotNull(Card("C(-44,0,22)"));
        // Killing the Sacrifice passes the turn but leaves a card of value 10 at (-1,0).
        Assert.StartsWith("Joueur : 1", Play("point C(-22,0,0)", "click"));
        Assert.Equal(10, Card("C(-22,0,0)").Value);

        // Rouge's Roi at (-1,2) is behind Rouge's Tour at (-1,1), so this target is refused.
        Play("point C(-22,0,0)", "click", "point C(-22,0,44)", "click");
        Assert.NotNull(Card("C(-22,0,44)"));
        Assert.StartsWith("Joueur : 2", Play("point C(-44,0,0)", "click"));
        Assert.Null(Card("C(-44,0,0)"));
    }

    [Fact]
    public void ActionsOfEnemyOrDisabledCardsAndWrongTargetsAreRefused()
    {
        Place(Fights);
        // Rouge's Assassin for Bleu, then Bleu's disabled Mage.
        Play("point C(-44,0,0)", "click", "point C(-66,0,0)", "click");
        // Clicking Bleu's disabled Mage, then two cards it would swap, leaves Rouge's Sacrifice
        // (value 8) at (-3,0).
        Play("point C(-44,0,-22)", "click", "point C(-66,0,0)", "click", "point C(-44,0,0)", "click");
        Assert.Equal(8, Card("C(-66,0,0)").Value);
        // Bleu's Assassin: an enemy two steps away, then an ally.
        string hud = Play("point C(22,0,0)", "click", "point C(66,0,0)", "click", "point C(22,0,22)", "click");
        Assert.NotNull(Card("C(66,0,0)"));
        Assert.NotNull(Card("C(22,0,22)"));
        Assert.StartsWith("Joueur : 1 | Tour : 19", hud);
    }

    [Fact]
    public void ClickingTheBareBoardCancelsAWaitingAction()
    {
        Place(Moves);
        // The point at 960 1000 is on the bare board. After the cancel, pointing at Rouge's
        // Assassin selects nothing, because it is the enemy's.
        Play("point C(22,0,0)", "click", "mouse 960 1000", "click");
        Assert.StartsWith("Joueur : 1", Play("point C(44,0,0)", "click"));
        Assert.Equal(4, Card("C(22,0,0)").Value);
    }

    [Fact]
    public void TwoPassesEndTheGameForTheOneWithMoreCards()
    {
        Place(Fights);
        // Killing Rouge's Mage also cuts off Rouge's Elephant and Bleu's Brasier, which leaves
        // Bleu 8 cards to Rouge's 7.
        Play("point C(22,0,0)", "click", "point C(44,0,0)", "click");
        // The first pass leaves the winner empty, and the second, with the pointer still on the
        // button, ends the game.
        Assert.Contains("Win:  |", Play("point PASS_BUTTON", "click"));
        Assert.Contains("Win: Victoire du Joueur Bleu", Play("click"));
        Assert.NotNull(GameObject.Find("ReplayButton"));
    }

    [Fact]
    public void ATieEndsEvenAndReplayStartsANewGame()
    {
        Place(Moves);
        // No card has been lost, so with 9 cards each the two passes end in a draw.
        Assert.Contains("Win: Égalité", Play("point PASS_BUTTON", "click", "click"));
        string shown = Play("point ReplayButton", "click", "show");
        Assert.Contains("Joueur : 1 | Tour : 1 | Phase : 1 | CNT | Win:  |", shown);
        Assert.Contains("hand: Button_Arbre_Bleu ", shown);
        // After a replay only the Source card is on the board.
        Assert.Single(Object.FindObjectsOfType<Card_Script>());
    }

    [Fact]
    public void CameraPansAtTheEdgeAndSwitchesToTheTacticView()
    {
        // Holding the pointer at the right edge pans the camera before the pointer is moved to the
        // tactic button.
        Play("mouse 1919 540", "point TACTIC_BUTTON");
        Vector3 panned = GameObject.Find("Camera").transform.position;
        Assert.True(panned.x > 0);
        Play("click");
        Assert.Equal(new Vector3(0, 150, 0), GameObject.Find("Camera").transform.position);
        // Scrolling in the tactic view lowers the camera below 150. The next click restores the
        // panned position saved on entry.
        Play("scroll 1");
        Assert.True(GameObject.Find("Camera").transform.position.y < 150);
        Play("click");
        Assert.Equal(panned, GameObject.Find("Camera").transform.position);
    }
}
