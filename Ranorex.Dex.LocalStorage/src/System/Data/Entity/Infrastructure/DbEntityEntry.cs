/*
 * Declares an entity-state enum with power-of-two values and an entry type holding a settable
 * State.
 */
namespace System.Data.Entity.Infrastructure {

   public enum EntityState {
      Detached = 1,
      Unchanged = 2,
      Added = 4,
      Deleted = 8,
      Modified = 16,
   }

   public class DbEntityEntry <T> where T : class {

      public EntityState State {

         get;
         set;

      }

   }

}
