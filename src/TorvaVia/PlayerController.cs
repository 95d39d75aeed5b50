using UnityEngine;

using ProD;

namespace TorvaVia
{
    /// <summary>
    /// Moves the leader by the arrow keys or WASD and ends the level on the Exit cell.
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        private CharacterPawn Pawn;
        private CharacterController Controller;
        /// <summary>
        /// Keeps GetToExit to a single call.
        /// </summary>
        private bool bGetToExit = false;

        void Start()
        {
            Pawn = GetComponent<CharacterPawn>();
            Controller = GetComponent<CharacterController>();
        }

        void Update()
        {
            // The test scene has no GameplayManager; there the leader always moves.
            if (null != GameplayManager.instance
                && GameplayManager.EGameplayeState.Playing != GameplayManager.instance.GameplayStateEnum)
            {
                return;
            }

            Vector3 tMove = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            Controller.Move(tMove * Pawn.Property.MoveSpeed * Time.deltaTime);
            if (Vector3.zero != tMove)
            {
                transform.rotation = Quaternion.LookRotation(tMove);
            }

            if (null != GameplayManager.instance && !bGetToExit)
            {
                // World x/z to tile indices, as MoveToTargetGO.GetAddress does.
                Cell tCell = GameplayManager.instance.GetCurrentMap().GetCell(
                    Mathf.RoundToInt(transform.position.x / ProDManager.Instance.tileSpacingX),
                    Mathf.RoundToInt(transform.position.z / ProDManager.Instance.tileSpacingY));
                if (null != tCell && "Exit" == tCell.type)
                {
                    bGetToExit = true;
                    GameplayManager.instance.GetToExit();
                }
            }
        }
    }
}
