/*
 * A kitchen station the player can lock into. Its main spawn point holds the active movable and
 * its camera point places the view. In Awake it registers with the stands service, which finds it
 * by id after a load, and with the save system, which saves it through a WorkStandSave.
 */
using MelteNix.Kitchen.Interactive;
using UnityEngine;

namespace WIUtils
{
    public class WorkStand : Stand, ISaveable
    {
        [SerializeField] private int id;

        public SpawnPoint MainSpawnPoint;
        public Transform CameraPoint;

        public int Id
        {
            get => id;
            set => id = value;
        }

        public virtual IMovable ActiveMovable { get; set; }
        public virtual Product ActiveProduct { get; set; }
        public virtual Container ActiveContainer { get; set; }
        public virtual Tool ActiveTool { get; set; }

        public bool SaveInDefaultSave => true;

        public int SavePriority => 100;

        public virtual void Awake()
        {
            Game.KitchenServices?.Stands?.RegisterStand(this);
            Game.SaveLoadManager?.RegisterToSave(this);
        }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {
        }

        protected virtual void OnDestroy()
        {
            Game.KitchenServices?.Stands?.UnregisterStand(this);
            Game.SaveLoadManager?.UnregisterFromSave(this);
        }

        public virtual ISavePack SaveYourself() => new WorkStandSave().Set(this);
    }
}
