/*
 * A plain data holder with one public integer per named armor set, each starting at zero; no
 * methods, limits or validation act on these values.
 */
namespace PlayerItems
{
    public class ArmorBonus
    {
        public int Basic;
        public int Amphibious;
        public int Biongon;
        public int Ramshackle;
        public int Knightmare;
        public int Crusader;
        public int Buccaneer;
        public int SeaPlate;
        public int Vanguard;
        public int Celtic;
        public int Horned;
        public int Commoner;
        public int Ronin;
        public int Backer;
        public int Defender;
    }
}
