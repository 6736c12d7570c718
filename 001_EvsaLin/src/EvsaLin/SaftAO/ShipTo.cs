    /*
     * Only Address, at Order 1, is serialized; the other four fields stay in memory, including a
     * DeliveryDate formatted at construction. The parameterless constructor keeps the defaults,
     * and the other constructor stores every argument, keeping the Address reference as given.
     */
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class ShipTo
        {
            public string DeliveryID = "DeliveryID";
            public string DeliveryDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
            public string WarehouseID = "WarehouseID";
            public string LocationID = "LocationID";
            [DataMember(Order = 1)]
            public Address Address = new Address();

            public ShipTo() { }
            public ShipTo(string DeliveryID, string DeliveryDate, string WarehouseID, string LocationID, Address Address)
            {
                this.DeliveryID = DeliveryID;
                this.DeliveryDate = DeliveryDate;
                this.WarehouseID = WarehouseID;
                this.LocationID = LocationID;
                this.Address = Address;
            }
        }
    }
