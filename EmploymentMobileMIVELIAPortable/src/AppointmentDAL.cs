using Employment.Mobile.Base.Portable;
using System.Collections.Generic;
using System.Linq;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class AppointmentDAL : BaseLocalCache
    {
        /// <summary>
        /// increment when we create a new primaryIdGenerator INCREMENTALLY
        /// </summary>
        static long primaryIdGenerator = 1;

        static bool primaryIdGeneratorLoaded = false;

        public void GeneratePrimaryIdIfNecessary(Appointment a)
        {
            //if we haven't generated one, simply increment one
            if (a.PrimaryId == 0)
            {
                if (!primaryIdGeneratorLoaded)
                {
                    AdjustPrimaryIdGenerator(GetAll<Appointment>());
                    primaryIdGeneratorLoaded = true;
                }
                a.PrimaryId = ++primaryIdGenerator;
            }
        }

        public IEnumerable<Appointment> GetList()
        {
            var result = GetAll<Appointment>();
            // Raises the generator to the highest stored id so that new ids do not collide with
            // loaded records. It rises when a list is read and before the first new id is generated.
            AdjustPrimaryIdGenerator(result);
            return result;
        }
        //if the given list will overtake the primaryIdGenerator, adjust the primaryIdGenerator when the records come in
        private void AdjustPrimaryIdGenerator(IEnumerable<Appointment> result)
        {
            foreach (var item in result)
            {
                if (primaryIdGenerator < item.PrimaryId)
                    primaryIdGenerator = item.PrimaryId;
            }
        }

        public IEnumerable<Appointment> GetListSelectedItems(IEnumerable<int> idList)
        {
            var result = GetAll<Appointment>(a => idList.Any(b => b == a.Id));
            AdjustPrimaryIdGenerator(result);
            return result;
        }

        public void Save(Appointment appointment)
        {
            GeneratePrimaryIdIfNecessary(appointment);
            Save<Appointment>(appointment);
        }

        public void BulkSave(IEnumerable<Appointment> itemList)
        {
            foreach (var item in itemList)
            {
                GeneratePrimaryIdIfNecessary(item);
            }
            // Ids are assigned before the table is replaced, so every saved row has a non-zero
            // PrimaryId.
            DeleteAll<Appointment>();
            SaveAll(itemList);
        }
    }
}
