using UnityEngine;

// Marks the rim under a hoop; Basket is that hoop's number.
public class Rim : MonoBehaviour
{
    public int Basket = GameLogic.HOMEBASKET;
}
