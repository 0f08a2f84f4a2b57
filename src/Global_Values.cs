/*
 * Static lookup tables that map a card number or color number to a display name, tint, effect text
 * or title. Each getter indexes its list directly, so a number past the list's end throws
 * ArgumentOutOfRangeException. Card numbers run 0 to 10 across card, effect and title. Color
 * numbers run 0 to 2 across color and color32.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Global_Values {
    /// <summary>
    /// Card numbers index this list, and MainScript's action codes follow the same order: 2 is
    /// Assassin, 3 Brasier, 4 Elephant, 6 Mage, 7 Roi, 9 Tour and 10 Dieu. The names are also used
    /// to build material and button names.
    /// </summary>
    private readonly static List<string> card = new List<string>() {"Source","Arbre", "Assassin", "Brasier", "Elephant", "Larme", "Mage", "Roi", "Sacrifice", "Tour", "Dieu"};
    /// <summary>
    /// Entry 0 is the neutral color. MainScript's players use 1 and 2.
    /// </summary>
    private readonly static List<string> color = new List<string>() {"Neutre","Bleu", "Rouge"};
    /// <summary>
    /// Tints share the color numbering, so getColor32(2) is the tint for getColor(2). Each tint is
    /// fully opaque.
    /// </summary>
    private readonly static List<Color32> color32 = new List<Color32>() {new Color32(255, 255, 255, 255), new Color32(0, 100, 165, 255), new Color32(165, 0, 100, 255)};
    /// <summary>
    /// One effect text per card number, in the same order as card.
    /// </summary>
    private readonly static List<string> effect = new List<string>() 
    {
        "Passif : Cette carte est la plus importante du jeu, toute autre carte doit être connecté d'une manière ou d'une autre à la source, si une carte n'est pas connectée à la source elle sera retirée de la partie.\nLa source est indéplaçable et intuable.",
        "Passif : Tant que l'arbre sacré est en vie, les unités alliées adjacentes sont intuables",
        "Utilisation : Il tue une unité ennemie adjacente au choix",
        "Utilisation : Il meurt.\n Passif : Lorsque le brasier meurt, il tue les cartes aligné horizontalement et verticalement. (Un brasier ne peut être utilisé près d'un Arbre Sacré)",
        "Utilisation : Il pousse les unités adjacentes déplaçables dans une direction choisit.",
        "Passif : Les unités adjacentes adverse ne peuvent être utilisé. Deux Larmes adjacentes s'annulent entre-elles.",
        "Utilisation : Il intervertit deux cartes déplaçables sur le plateau de jeu, n'importes lesquelles.",
        "Utilisation : Déplace une unité alliée sur une place libre adjacente.",
        "Passif : S'il est tué, la présente carte est transformé en Dieu. Un Dieu peut tuer n'importe quelle unité tuable sur le plateau.",
        "Passif : Si elle est aligné avec un Dieu ou un Mage, elle protège les unités de l'autre côtés.\nLa tour est indéplaçable et intuable (sauf si elle n'est pas connecté à la source).",
        "Utilisation : Il tue n'importe quelle unité tuable sur le plateau.",
    };
    /// <summary>
    /// Titles also follow card numbering.
    /// </summary>
    private readonly static List<string> title = new List<string>() {"La Source de Vie","L'arbre Sacré", "L'Assassin", "Le Brasier", "L'Elephant", "La Larme", "Le Mage", "Le Roi", "Le Sacrifice", "La Tour", "Le Dieu"};

    public static string getCard(byte cardNb)
    {
        return card[cardNb];
    }

    public static string getColor(byte colorNb)
    {
        return color[colorNb];
    }

    public static Color32 getColor32(byte colorNb)
    {
        return color32[colorNb];
    }

    public static string getEffect(byte cardNb)
    {
        return effect[cardNb];
    }

    public static string getTitle(byte cardNb) {
        return title[cardNb];
    }
}
