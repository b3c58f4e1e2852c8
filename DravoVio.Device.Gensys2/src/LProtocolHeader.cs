namespace DravoVio.Device.Gensys2
{
    using System;

    // Entête du protocole
    /*
     * Label   Offset  Size    Description
     * LCmd    0       2       Commande (1=Archive, 2=Read, 3=Write)
     * LId     2       2       Index du sous-ensemble
     * LType   4       2       Type de donnée
     * LName   6       2       Nom de la donnée suvant le type
     * LNum    8       2       Nombre de d’index à traiter
     */
    public class LProtocolHeader
    {
        /// <summary>
        /// Field order follows the offset table above: command, subset index, data type, data name,
        /// then the number of indexes.
        /// </summary>
        public Define.LCommand LCmd;
        public Define.LIdentify LId;
        public Define.LType LType ;
        public Define.LName LName;
        public Int32 LNum ;
    };
}
