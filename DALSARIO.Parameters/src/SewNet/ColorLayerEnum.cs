/*
 * SewNet colour layer indices, numbered explicitly from 0 to 18 without gaps. Node layers take 0
 * to 6, sewer and force main layers 7 to 13, and Selection through LineConnect take 14 to 18.
 */
namespace DALSARIO.Parameters.SewNet
{
    public enum ColorLayerEnum 
    {   
        Node = 0,
        NodeMark = 1,
        NodeMarking =2,
        NodePE =3, 
        NodeGL =4, 
        NodeIL =5, 
        NodeDepth =6, 
        Sewer = 7, 
        ForceMain = 8,
        SewerMark = 9, 
        SewerDiameter = 10, 
        SewerType = 11 ,
        SewerSlope = 12, 
        SewerLength = 13,
        Selection = 14, Origin =15, 
        Table=16,
        KeyPlanTable = 17, 
        LineConnect = 18
    }
}
