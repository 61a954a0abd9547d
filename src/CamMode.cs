// Comportement de la caméra : libre, en déplacement animé, suivant une cible, tournant autour d'elle
public enum CamMode
{
    Basic,
    GoTo,
    FollowTarget,
    RotateAround
}
