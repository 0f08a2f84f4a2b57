/*
 * Holds the game state for two colors: whose turn it is, the phase, per-color card counts and each
 * card's board position, and it runs card actions. Turns 0 to 17 form phase 1, where players swap
 * hands and place cards. In phase 2, each NextTurn removes cards cut off from C(0,0,0), reapplies
 * passive effects and checks for a win. Actions take two steps: PrepareAction stores the acting
 * card's number, then PlayAction validates a clicked target. Positions arrive through AddX, AddZ,
 * ModX, ModZ and RemoveCOB, and are kept in live dictionaries plus copies that only UpdateCOB
 * resyncs.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections.Generic;
using System;

public class MainScript : MonoBehaviour
{
    /// <summary>
    /// Player colors use Global_Values color numbers. Turn order cycles through this list, and its
    /// count sets both the phase-1 length and the all-passed rule.
    /// </summary>
    private List<byte> ColorList = new List<byte>() {1, 2};
    /// <summary>
    /// A color is removed when its turn comes round again, so only consecutive passes by every
    /// color end the game.
    /// </summary>
    private List<byte> ColorPassed = new List<byte>();
    /// <summary>
    /// Always ColorList[Turn % ColorList.Count].
    /// </summary>
    byte Color;
    byte Turn;
    /// <summary>
    /// Card number chosen for placement, read by EmptyPlace_Script and NewCard_Script.
    /// </summary>
    byte Card;
    GameObject ReplayButton;
    public bool Finished = false, IsKilling = false;
    /// <summary>
    /// Neighbour positions of the acting Assassin or Elephant, as returned by GetVoisins. A
    /// target's position must match one of them exactly.
    /// </summary>
    private List<Vector3> PossibleCard;
    /// <summary>
    /// CheckConnectedCard clears this list, calls ConnectCard on C(0,0,0), then kills every copied
    /// key not listed here.
    /// </summary>
    public List<string> ConnectedCard = new List<string>();
    //Liste Carte/Couleurs
    private Dictionary<byte, byte> Card_Count = new Dictionary<byte, byte>();
    //Listes Pos
    Dictionary<string, float> XCOB = new Dictionary<string, float>();
    /// <summary>
    /// X and Z positions keyed by string. ProtectedByTower builds keys as color, space, card
    /// number, e.g. "2 9" for color 2's Tour. Cards are found by the name C(x,0,z) built from these
    /// values.
    /// </summary>
    Dictionary<string, float> ZCOB = new Dictionary<string, float>();
    //Listes Pos Tampon
    Dictionary<string, float> XCOB_Copy = new Dictionary<string, float>();
    /// <summary>
    /// Snapshots of XCOB and ZCOB that the passive and connectivity loops iterate. RemoveCOB leaves
    /// them untouched, so a removed key stays here until UpdateCOB.
    /// </summary>
    Dictionary<string, float> ZCOB_Copy = new Dictionary<string, float>();
    //Gestion Truc
    GameObject ActionCard, TeleportCard;
    /// <summary>
    /// Card number of the prepared action, or 0 when none is prepared. PlayAction's branches key on
    /// it.
    /// </summary>
    private byte SelectedCard;
    /// <summary>
    /// CanPlayAction gates PlayAction. After a Roi action it stays false until StopRecall.
    /// </summary>
    private bool PlacingCard = false, IsSelecting = false, CanPlayAction = true;
    public GameObject Hand;

    void Start()
    {
        // Find cannot locate inactive objects, so the button is cached before it is hidden.
        ReplayButton = GameObject.Find("ReplayButton");
        ReplayButton.SetActive(false);
        Turn = 0;
        // Every color starts at zero. AddC, RemoveC and UpdateHUD index this dictionary and need
        // the key to exist.
        foreach (byte item in ColorList) {
            Card_Count.Add(item, 0);
        }
        // Turn 0 selects the first entry, color 1.
        Color = ColorList[Turn];
        CreateHand();
        UpdateHUD();
    }

    void Update()
    {
        // While a target is being chosen, a left click on nothing or on the Board object drops the
        // selection.
        if (IsSelecting && Input.GetMouseButton(0)) {
            if (GameObject.Find("Camera").GetComponent<GetViewedObject>().viewedObject == null || GameObject.Find("Camera").GetComponent<GetViewedObject>().viewedObject == "Board") {
                IsSelecting = false;
                SelectedCard = 0;
                ActionCard = null;
                TeleportCard = null;
            }
        }
    }

    void CancelAction() {
        IsSelecting = false;
        SelectedCard = 0;
        ActionCard = null;
        TeleportCard = null;
    }

    public void NextTurn() {
        // Phase 1 only swaps hands. The current color's hand is toggled off and the next color's
        // toggled on, or created when no Main_<color> object is found.
        if (GetPhase() == 1) {
            //Cache la main courante
            GameObject.Find("Main_" + Global_Values.getColor(Color)).GetComponent<CreateCardInHand>().ToggleVisibility();
            Turn++;
            // With two colors, Turn 5 gives index 1, which is color 2.
            Color = ColorList[Turn%ColorList.Count];
            if (GameObject.Find("Main_" + Global_Values.getColor(Color))) {
                GameObject.Find("Main_" + Global_Values.getColor(Color)).GetComponent<CreateCardInHand>().ToggleVisibility();
            }
            else {
                CreateHand();
            }
        }
        else {
            // Cards cut off from C(0,0,0) are removed before passives are reapplied.
            CheckConnectedCard();
            ApplyAllPassiveEffect();
            CanPlayAction = true;
            Turn++;
            Color = ColorList[Turn%ColorList.Count];
            CheckWin();
            // The pass flag is cleared only after CheckWin. So if color 1 passes and then color 2
            // passes, the list holds both when CheckWin runs, and the game ends.
            if (ColorPassed.Contains(Color)) {
                ColorPassed.Remove(Color);
            }
        }
        UpdateHUD();
    }

    public void PreventPlay(){
        CanPlayAction = false;
    }

    public void StopPreventPlay(){
        CanPlayAction = true;
    }

    public void CreateHand() {
        // The hand is parented to the UI object and placed at this object's transform.
        Instantiate(Hand, transform.position, transform.rotation, GameObject.Find("UI").transform);
    }

    public void PassTurn() {
        ColorPassed.Add(Color);
        NextTurn();
    }

    private void CheckWin() {
        // highest stays 0 unless the counts differ, and Win reads 0 as a tie.
        byte highest = 0;
        bool hasWon = false;
        List<byte> previous = new List<byte>();
        
        foreach (KeyValuePair<byte, byte> entry in Card_Count)
        {
            // A color whose count is zero ends the game.
            if (entry.Value == 0) {
                hasWon = true;
            }
            // previous holds the entry before this one as [key, count]; with two colors this
            // compares the first count to the second, e.g. {1:3, 2:5} gives 2.
            if (previous.Count > 0) {
                if (entry.Value == previous[1])
                    highest = 0;
                else if(entry.Value > previous[1])
                    highest = entry.Key;
                else if(entry.Value < previous[1])
                    highest = previous[0];
            }
            previous.Clear();
            previous.Add(entry.Key);
            previous.Add(entry.Value);
        }

        // The game also ends when every color has passed since its last turn.
        if (ColorPassed.Count == ColorList.Count) {
            hasWon = true;
        }

        if (hasWon) {
            Win(highest);
        }
        
    }

    private void Win(byte winner) {
        CanPlayAction = false;
        ReplayButton.SetActive(true);
        if (winner != 0)
            GameObject.Find("HUD_WinText").GetComponent<Text>().text = "Victoire du Joueur " + Global_Values.getColor(winner);
        else
            GameObject.Find("HUD_WinText").GetComponent<Text>().text = "Égalité";
    }

    public void UpdateHUD() {
        GameObject.Find("HUD_Color").GetComponent<Image>().color = Global_Values.getColor32(Color);
        // The player number is 1-based from the color index, and the turn is Turn+1, e.g. Turn 18
        // shows Joueur : 1 and Tour : 19.
        GameObject.Find("HUD_Player").GetComponent<Text>().text = "Joueur : " + (Turn % ColorList.Count + 1).ToString();
        GameObject.Find("HUD_Turn").GetComponent<Text>().text = "Tour : " + (Turn + 1).ToString();
        GameObject.Find("HUD_Phase").GetComponent<Text>().text = "Phase : " + GetPhase().ToString();
        // Phase 2 turns on the counter icon and pass button and refreshes the current color's card
        // count.
        if (GetPhase() == 2) {
            GameObject.Find("HUD_CNI").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            GameObject.Find("PASS_BUTTON").GetComponent<Image>().enabled = true;
            GameObject.Find("HUD_CNT").GetComponent<Text>().text = ": " + Card_Count[Color].ToString();
        }
    }

    public bool IsPlacing()
    {
        return PlacingCard;
    }

    public void TogglePlacing()
    {
        if (PlacingCard)
        {
            PlacingCard = false;
        }
        else
        {
            PlacingCard = true;
        }
    }

    public byte GetColor()
    {
        return Color;
    }

    public byte GetCard()
    {
        return Card;
    }

    public void SetCard(byte card)
    {
        Card = card;
    }

    public byte GetPhase() {
        // Nine turns per color: with two colors, turns 0 to 17 are phase 1 and turn 18 onward is
        // phase 2.
        if (Turn < ColorList.Count * 9)
            return 1;
        return 2;
    }

    public void PrepareAction(GameObject card)
    {
        // Only an enabled card of the current color can act. Numbers 0, 1, 5, 8 and 9 set
        // SelectedCard without starting a selection.
        if (card.GetComponent<Card_Script>().Color == Color && card.GetComponent<Card_Script>().IsEnabled()) {
            SelectedCard = card.GetComponent<Card_Script>().Value;
        
            //Assassin
            if (SelectedCard == 2)
            { 
                IsSelecting = true;
                // Assassin and Elephant record neighbour positions. Brasier stores no acting card.
                // Elephant, Mage, Roi and Dieu keep the card in ActionCard for moves and tower
                // checks.
                PossibleCard = card.GetComponent<Card_Script>().GetVoisins();
            }
            //Brasier
            if (SelectedCard == 3) {
                IsSelecting = true;
            }
            //Elephant
            if (SelectedCard == 4) {
                IsSelecting = true;
                PossibleCard = card.GetComponent<Card_Script>().GetVoisins();
                ActionCard = card;
            }
            //Mage
            if (SelectedCard == 6) {
                IsSelecting = true;
                ActionCard = card;
            }
            //Roi
            if (SelectedCard == 7) {
                IsSelecting = true;
                ActionCard = card;
            }
            //Dieu
            if (SelectedCard == 10) {
                IsSelecting = true;
                ActionCard = card;
            }
        
        }
    }
    
    public void PlayAction(GameObject target)
    {
        // Branches are separate ifs keyed on SelectedCard. Resetting it to 0 before NextTurn keeps
        // a later branch from also running on the same click.
        if (CanPlay()) {
            //Assassin
            if (SelectedCard == 2 && target.GetComponent<Card_Script>().IsKillable() && target.GetComponent<Card_Script>().Color != Color && PossibleCard.Contains(target.GetComponent<Card_Script>().transform.position)) {
                CanPlayAction = false;
                target.GetComponent<Card_Script>().Kill();
                IsSelecting = false;
                SelectedCard = 0;
                PossibleCard = null;
                NextTurn();
            }
            //Brasier
            if (SelectedCard == 3 && target.GetComponent<Card_Script>().IsKillable() && target.GetComponent<Card_Script>().Value == 3 && target.GetComponent<Card_Script>().Color == Color) {
                // The Brasier target must itself be a killable Brasier of the current color, and
                // killing it is the whole action.
                CanPlayAction = false;
                target.GetComponent<Card_Script>().Kill();
                IsSelecting = false;
                SelectedCard = 0;
                PossibleCard = null;
                NextTurn();
            }
            //Elephant
            if (SelectedCard == 4 && PossibleCard.Contains(target.GetComponent<Card_Script>().transform.position)) {
                // The push offset runs from the Elephant to the clicked neighbour. For example,
                // Elephant at x=1, z=0 and target at x=2, z=0 give deltaX 1 and deltaZ 0.
                // CheckMove is asked on the target, then Move is called on the Elephant.
                float deltaX = target.GetComponent<Card_Script>().transform.position.x - ActionCard.GetComponent<Card_Script>().transform.position.x;
                float deltaZ = target.GetComponent<Card_Script>().transform.position.z - ActionCard.GetComponent<Card_Script>().transform.position.z;
                if (target.GetComponent<Card_Script>().CheckMove(deltaX, deltaZ)) {
                    CanPlayAction = false;
                    // Passives are cancelled before any card moves. NextTurn reapplies them after
                    // the connectivity pass.
                    CancelAllPassiveEffect();
                    ActionCard.GetComponent<Card_Script>().Move(deltaX, deltaZ);
                    IsSelecting = false;
                    SelectedCard = 0;
                    PossibleCard = null;
                    ActionCard = null;
                    NextTurn();
                }
            }
            //Mage
            if (SelectedCard == 6) {
                // Mage takes two clicks. The first movable, unshielded card is remembered, and a
                // second, different one swaps places with it.
                if (TeleportCard == null && target.GetComponent<Card_Script>().IsMovable() && !ProtectedByTower(target.GetComponent<Card_Script>().Color, target.GetComponent<Card_Script>().Value)) {
                    TeleportCard = target;
                }
                else if (target.GetComponent<Card_Script>().IsMovable() && TeleportCard != null && target != TeleportCard && !ProtectedByTower(target.GetComponent<Card_Script>().Color, target.GetComponent<Card_Script>().Value)) {
                    CanPlayAction = false;
                    // Both positions are read before either teleport, so each card lands on the
                    // other's original spot.
                    Vector3 TP1 = TeleportCard.GetComponent<Card_Script>().transform.position;
                    Vector3 TP2 = target.GetComponent<Card_Script>().transform.position;
                    CancelAllPassiveEffect();
                    TeleportCard.GetComponent<Card_Script>().Teleport(TP2);
                    target.GetComponent<Card_Script>().Teleport(TP1);
                    IsSelecting = false;
                    SelectedCard = 0;
                    TeleportCard = null;
                    ActionCard = null;
                    NextTurn();
                }
            }

            //Roi
            if (SelectedCard == 7 && target.GetComponent<Card_Script>().Color == Color && target.GetComponent<Card_Script>().Value != 7 && target.GetComponent<Card_Script>().IsMovable()) {
                CanPlayAction = false;
                // Roi does not end the turn. Play stays blocked and passives stay cancelled until
                // StopRecall clears the empty places and restores both.
                ActionCard.GetComponent<Card_Script>().CreateEmptyPlaces();
                IsSelecting = false;
                CanPlayAction = false;
                CancelAllPassiveEffect();
                target.GetComponent<Card_Script>().Recall();
            }
            //Dieu
            if (SelectedCard == 10 && target.GetComponent<Card_Script>().IsKillable() && !ProtectedByTower(target.GetComponent<Card_Script>().Color, target.GetComponent<Card_Script>().Value)) {
                // Dieu can target any killable card on the board unless a Tour shields it.
                CanPlayAction = false;
                target.GetComponent<Card_Script>().Kill();
                IsSelecting = false;
                SelectedCard = 0;
                ActionCard = null;
                NextTurn();
            }
        }
    }

    public bool SelectingTarget() {
        return IsSelecting;
    }

    //Verif Tour Magique
    bool ProtectedByTower(byte TargetColor, byte TargetValue) {
        // Requires ActionCard to be set, which Mage and Dieu both do. A target of the acting
        // card's own color is never shielded.
        if (TargetColor == ActionCard.GetComponent<Card_Script>().Color)
            return false;
        //Est-ce que le tour existe
        string CoupleTMage = TargetColor.ToString() + " " + 9.ToString();
        if (!XCOB.ContainsKey(CoupleTMage))
            return false;
        if (GameObject.Find("C(" + XCOB[CoupleTMage].ToString() + ",0," + ZCOB[CoupleTMage].ToString() + ")")) {
            if (!GameObject.Find("C(" + XCOB[CoupleTMage].ToString() + ",0," + ZCOB[CoupleTMage].ToString() + ")").GetComponent<Card_Script>().IsEnabled()) {
                return false;
            }
        }else {
            return false;
        }
        
        string CoupleTarget = TargetColor.ToString() + " " + TargetValue.ToString();
        if (XCOB.ContainsKey(CoupleTMage)) {
            // A target is shielded when acting card, Tour and target share a column or a row with
            // the Tour between the other two. For example, Mage at z=3, Tour at z=1 and target at
            // z=-1, all on one x, returns true. The target's key must exist in both dictionaries.
            if (XCOB[CoupleTMage] == ActionCard.transform.position.x) { //Si alignés verticalement
                if ((XCOB[CoupleTarget] == XCOB[CoupleTMage])) { //Et au dessus/en dessous d'eux
                    if ((ZCOB[CoupleTarget] < ZCOB[CoupleTMage] && ActionCard.transform.position.z > ZCOB[CoupleTMage]) || (ZCOB[CoupleTarget] > ZCOB[CoupleTMage] && ActionCard.transform.position.z < ZCOB[CoupleTMage]))
                        return true;
                }
            }
            if (ZCOB[CoupleTMage] == ActionCard.transform.position.z) { //Si alignés horizontalement
                if ((ZCOB[CoupleTarget] == ZCOB[CoupleTMage])) { //Et à gauche/à droite d'eux
                    if ((XCOB[CoupleTarget] < XCOB[CoupleTMage] && ActionCard.transform.position.x > XCOB[CoupleTMage])  || (XCOB[CoupleTarget] > XCOB[CoupleTMage] && ActionCard.transform.position.x < XCOB[CoupleTMage])) 
                        return true;
                }
            }
        }
        return false;
    }

    public void UpdateCOB()
    {
        // The copies are rebuilt from the live dictionaries, which drops any key RemoveCOB took
        // out.
        XCOB_Copy.Clear();
        foreach (KeyValuePair<string, float> entry in XCOB)
        {
            XCOB_Copy.Add(entry.Key, entry.Value);
        }
        ZCOB_Copy.Clear();
        foreach (KeyValuePair<string, float> entry in ZCOB)
        {
            ZCOB_Copy.Add(entry.Key, entry.Value);
        }
    }

    public bool CanPlay() {
        return CanPlayAction;
    }

    /// <summary>
    /// Ends a Roi recall: clears the Roi's empty places, re-enables play and reapplies passives.
    /// ActionCard must still hold the Roi.
    /// </summary>
    public void StopRecall() {
        ActionCard.GetComponent<Card_Script>().DeleteEmptyPlaces();
        CanPlayAction = true;
        ActionCard = null;
        ApplyAllPassiveEffect();
    }

    public void AddX(string value, float posX)
    {
        // Add throws if the key is already in either dictionary, whereas ModX and ModZ overwrite.
        XCOB.Add(value, posX);
        XCOB_Copy.Add(value, posX);
    }

    public void AddZ(string value, float posZ)
    {
        ZCOB.Add(value, posZ);
        ZCOB_Copy.Add(value, posZ);
    }

    public void AddC(byte color)
    {
        // The count is a byte, and the color must be a key created in Start.
        Card_Count[color] += 1;
    }

    public void ModX(string value, float posX)
    {
        XCOB[value] = posX;
        XCOB_Copy[value] = posX;
    }

    public void ModZ(string value, float posZ)
    {
        ZCOB[value] = posZ;
        ZCOB_Copy[value] = posZ;
    }

    public void RemoveCOB(string value)
    {
        // Only the live dictionaries lose the key; the copies keep it until UpdateCOB.
        ZCOB.Remove(value);
        XCOB.Remove(value);
    }

    public void RemoveC(byte color)
    {
        Card_Count[color] -= 1;
    }

    void ApplyAllPassiveEffect()
    {
        foreach (KeyValuePair<string, float> entry in XCOB_Copy)
        {
            // The name is rebuilt from the copied X and Z with y fixed at 0, and any card not
            // found under it is skipped.
            string name = "C(" + XCOB_Copy[entry.Key] + ",0," + ZCOB_Copy[entry.Key] + ")";
            if (GameObject.Find(name)) {
                GameObject.Find(name).GetComponent<Card_Script>().ApplyPassiveEffect();
            }
        }
    }

    void CancelAllPassiveEffect()
    {
        foreach (KeyValuePair<string, float> entry in XCOB_Copy)
        {
            string name = "C(" + XCOB_Copy[entry.Key] + ",0," + ZCOB_Copy[entry.Key] + ")";
            if (GameObject.Find(name))
                GameObject.Find(name).GetComponent<Card_Script>().CancelPassiveEffect();
        }
    }

    void CheckConnectedCard()
    {
        bool Killed = false;
        ConnectedCard.Clear();
        // The connectivity walk starts at the card named C(0,0,0).
        GameObject.Find("C(0,0,0)").GetComponent<Card_Script>().ConnectCard();
        foreach (KeyValuePair<string, float> entry in XCOB_Copy) {
            if (ConnectedCard.Contains(entry.Key))
                continue;
            string name = "C(" + XCOB_Copy[entry.Key] + ",0," + ZCOB_Copy[entry.Key] + ")";
            if (GameObject.Find(name)) {
                GameObject.Find(name).GetComponent<Card_Script>().ForceKill();
                Killed = true;
            }
            else {
                Debug.Log(name + " not found");
            }
        }
        // The copies are resynced. If anything was killed, the pass runs again, because each
        // removal can cut off more cards. It stops after a pass that kills nothing.
        UpdateCOB();
        if (Killed) {
            CheckConnectedCard();
        }
    }

}
